// Stand-in for UnityEngine (the Unity engine's scripting API): a small object model and frame loop
// that runs the game's scripts without the engine. Engine (at the end) is the stand-in's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // ---------------------------------------------------------------- attributes

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        /// <summary>
        /// The height argument is dropped here, while Unity's SpaceAttribute keeps it in a public
        /// height field.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
        public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    // ---------------------------------------------------------------- value types

    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).x * (a - b).x + (a - b).y * (a - b).y < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public bool Equals(Vector2 o) => x.Equals(o.x) && y.Equals(o.y);
        public override bool Equals(object o) => o is Vector2 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z);
        public override bool Equals(object o) => o is Vector3 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    /// <summary>Rotations; Euler angles in Unity's order (z, then x, then y), computed in double.</summary>
    [Serializable]
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public static Quaternion Euler(float x, float y, float z)
        {
            double r = Math.PI / 360;
            double sx = Math.Sin(x * r), cx = Math.Cos(x * r), sy = Math.Sin(y * r), cy = Math.Cos(y * r), sz = Math.Sin(z * r), cz = Math.Cos(z * r);
            // qy * qx * qz
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        public Vector3 eulerAngles
        {
            get
            {
                double m01 = 2.0 * (x * y - z * w), m02 = 2.0 * (x * z + y * w), m10 = 2.0 * (x * y + z * w);
                double m11 = 1 - 2.0 * (x * x + z * z), m12 = 2.0 * (y * z - x * w), m00 = 1 - 2.0 * (y * y + z * z), m22 = 1 - 2.0 * (x * x + y * y);
                double sx = Math.Clamp(-m12, -1, 1), ex = Math.Asin(sx), ey, ez;
                if (Math.Abs(sx) < 0.9999999) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
                else { ey = Math.Atan2(sx * m01, m00); ez = 0; }
                double d = 180 / Math.PI;
                return new Vector3(Transform.Angle((float)(ex * d)), Transform.Angle((float)(ey * d)), Transform.Angle((float)(ez * d)));
            }
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32(To255(c.r), To255(c.g), To255(c.b), To255(c.a));
        static byte To255(float v) => (byte)MathF.Round(Mathf.Clamp01(v) * 255);
        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    [Serializable]
    public struct Rect
    {
        public float x, y;
        float w, h;
        public Rect(float x, float y, float w, float h) { this.x = x; this.y = y; this.w = w; this.h = h; }
        public float width { get => w; set => w = value; }
        public float height { get => h; set => h = value; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => width + " x " + height;
    }

    public enum TouchPhase { Began = 0, Moved = 1 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, so NameToLayer gives the index of the first
        /// matching entry and -1 for an unknown or empty name; Unity reads the names from the
        /// project's tag and layer settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Board", "UIGlobal" };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI, Infinity = float.PositiveInfinity;
        public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Abs(float f) => Math.Abs(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Math.Abs(t - length); }
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    /// <summary>Seedable (InitState); Engine.Reset reseeds it, so runs repeat.</summary>
    public static class Random
    {
        internal const int DefaultSeed = 20201001;
        /// <summary>
        /// Numbers come from System.Random, so a given seed yields a different sequence than
        /// Unity's own generator with the same seed.
        /// </summary>
        static System.Random rng = new System.Random(DefaultSeed);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    // ---------------------------------------------------------------- object model

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool dead;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;
        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            return o;
        }

        /// <summary>
        /// An object that is neither a GameObject nor a Component, such as a ScriptableObject, dies
        /// at once here and gets no OnDestroy; Unity delays every Destroy until after the current
        /// Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is GameObject || obj is Component) Engine.destroyQueue.Add(obj);
            else obj.dead = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is Transform) Destroy(obj);
            else if (obj) Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Here the root of the target's hierarchy is kept, however deep the target sits; Unity
        /// applies DontDestroyOnLoad only to root GameObjects or to components on them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            var t = go.transform;
            while (t.parent) t = t.parent;
            t.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform tr;
        internal bool active = true, isAsset, keep;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            // Every GameObject gets a RectTransform here, while Unity gives a new GameObject a
            // plain Transform, so a test such as "transform is RectTransform" is true for every
            // object.
            tr = new RectTransform();
            Attach(tr);
            if (!isAsset) Engine.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !dead && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active || dead) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy && !was) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (dead) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive).ToArray();

        IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components.OfType<T>()) yield return c;
            foreach (var child in tr.children.ToArray())
                foreach (var c in child.go.InChildren<T>(includeInactive)) yield return c;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent(typeof(T)) is T found) return found;
            return default;
        }

        /// <summary>Calls the method on every component of this object, if active (no receiver is no error).</summary>
        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>
        /// When no component has the method, nothing is logged here, while Unity's default
        /// (RequireReceiver) logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (!c.dead) Engine.Call(c, methodName, value);
        }

        /// <summary>SendMessage on this object and every active descendant.</summary>
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null);

        public void BroadcastMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, value);
            foreach (var child in tr.children.ToArray()) child.go.BroadcastMessage(methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledState, started;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        internal override string GetName() => go != null ? go.name : "";
        internal override void SetName(string value) { if (go != null) go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartByName(methodName, null, false);
        public Coroutine StartCoroutine(string methodName, object value) => StartByName(methodName, value, true);

        Coroutine StartByName(string methodName, object value, bool hasValue)
        {
            var m = Engine.MethodNamed(GetType(), methodName);
            int n = m?.GetParameters().Length ?? -1;
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || n > 1 || (n == 1) != hasValue)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, n == 1 ? new[] { value } : null, null));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in routines.ToArray())
                if (ReferenceEquals(c.root, routine)) Engine.StopRoutine(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Engine.StopRoutine(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray()) Engine.StopRoutine(c);
        }

        public void Invoke(string methodName, float time)
        {
            var m = Engine.MethodNamed(GetType(), methodName);
            if (m == null || m.GetParameters().Length > 0)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.AddTimer(this, time, () => m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
        }
    }

    /// <summary>
    /// Local position, Euler angles (kept as set, normalized to [0, 360)) and scale; world values
    /// go through the parents. While no ancestor is rotated, angles pass through exactly.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos, leuler, lscale = Vector3.one;

        internal static float Angle(float a)
        {
            a %= 360;
            if (a < 0) a += 360;
            return a >= 360 ? 0 : a;
        }

        static Vector3 Angles(Vector3 e) => new Vector3(Angle(e.x), Angle(e.y), Angle(e.z));

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => leuler; set => leuler = Angles(value); }
        public Quaternion localRotation { get => Quaternion.Euler(leuler); set => leuler = value.eulerAngles; }
        bool Unrotated => leuler == Vector3.zero && (parentT == null || parentT.Unrotated);
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => parentT == null || parentT.Unrotated ? leuler : rotation.eulerAngles;
            set
            {
                if (parentT == null || parentT.Unrotated) leuler = Angles(value);
                else rotation = Quaternion.Euler(value);
            }
        }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);
        public Vector3 position
        {
            get => parentT == null ? lpos : parentT.TransformPoint(lpos);
            set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        Vector3 ToParent(Vector3 p)
        {
            var s = Vector3.Scale(lscale, p);
            return lpos + (leuler == Vector3.zero ? s : localRotation * s);
        }

        public Vector3 TransformPoint(Vector3 position) => parentT == null ? ToParent(position) : parentT.TransformPoint(ToParent(position));

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = (parentT == null ? position : parentT.InverseTransformPoint(position)) - lpos;
            if (leuler != Vector3.zero) p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(Div(p.x, lscale.x), Div(p.y, lscale.y), Div(p.z, lscale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void Rotate(float x, float y, float z)
        {
            if (leuler.x == 0 && leuler.y == 0 && x == 0 && y == 0) leuler = Angles(leuler + new Vector3(0, 0, z));
            else localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("Cannot make " + name + " a child of itself or of its own children."); return; }
            bool was = go.activeInHierarchy;
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                var ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (!was && go.activeInHierarchy) Engine.Activate(go);
            else if (was && !go.activeInHierarchy) Engine.Deactivate(go);
        }

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        /// <summary>A direct child by name, or a path "a/b" of names.</summary>
        public Transform Find(string n)
        {
            var parts = n.Split('/');
            return Find(parts, 0);
        }

        Transform Find(string[] parts, int i)
        {
            if (i == parts.Length) return this;
            foreach (var c in children)
                if (c.name == parts[i] && c.Find(parts, i + 1) is Transform t) return t;
            return null;
        }
    }

    /// <summary>Anchors and pivot at the centre: anchoredPosition is localPosition.xy.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => lpos; set => lpos = new Vector3(value.x, value.y, lpos.z); }
        public Vector3 anchoredPosition3D { get => lpos; set => lpos = value; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    // ---------------------------------------------------------------- engine components

    /// <summary>Every camera maps screen to world one to one: screen = world.xy + (960, 540).</summary>
    public class Camera : Behaviour
    {
        public float depth { get; set; }
        static Vector3 Half => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x - Half.x, pos.y - Half.y, transform.position.z), Vector3.forward);
        public Vector3 ScreenToWorldPoint(Vector3 pos) => pos - Half;
        public Vector3 WorldToScreenPoint(Vector3 pos) => pos + Half;
        public Vector3 ViewportToWorldPoint(Vector3 pos) => new Vector3(pos.x * Screen.width, pos.y * Screen.height, pos.z) - Half;
        public Vector3 WorldToViewportPoint(Vector3 pos) => new Vector3((pos.x + Half.x) / Screen.width, (pos.y + Half.y) / Screen.height, pos.z);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Collider : Component { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// The default box is 60 by 60 here, while Unity's BoxCollider2D starts at 1 by 1 (or the
        /// sprite's bounds when a SpriteRenderer is present).
        /// </summary>
        public Vector2 size { get; set; } = new Vector2(60, 60);
    }

    /// <summary>No particles: Play/Stop keep isPlaying (children too), particleCount is 0.</summary>
    public class ParticleSystem : Component
    {
        internal float speed = 1;
        public bool isPlaying { get; private set; }
        public int particleCount => 0;
        public MainModule main => new MainModule(this);
        public void Play() => Set(true, true);
        public void Play(bool withChildren) => Set(true, withChildren);
        public void Stop() => Set(false, true);
        public void Stop(bool withChildren) => Set(false, withChildren);
        public void Clear() { }
        /// <summary>
        /// Alive means isPlaying is set on this system (or on a child, with children). Unity's
        /// IsAlive also stays true after Stop while emitted particles remain.
        /// </summary>
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true).Any(p => p.isPlaying) : isPlaying;

        void Set(bool playing, bool withChildren)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = playing;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { get => ps.speed; set => ps.speed = value; }
        }
    }

    /// <summary>
    /// Keeps its parameters. Player hook AddEvent(trigger, seconds, message): when that trigger is
    /// set, the message goes to this object that many (scaled) seconds later, as an animation event.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        class AnimEvent { public string trigger, message; public float seconds; }

        List<AnimEvent> events = new List<AnimEvent>();
        [NonSerialized] Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddEvent(string trigger, float seconds, string message) =>
            events.Add(new AnimEvent { trigger = trigger, seconds = seconds, message = message });

        public void SetTrigger(string name)
        {
            values[name] = true;
            if (!isActiveAndEnabled) return;
            foreach (var e in events.Where(e => e.trigger == name))
                Engine.AddTimer(this, e.seconds, () => { if (isActiveAndEnabled) go.SendMessage(e.message); });
        }

        public void ResetTrigger(string name) => values.Remove(name);
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Does nothing, while Unity fades to the named clip over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { }
    }

    // ---------------------------------------------------------------- assets

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;
        /// <summary>
        /// Only the size is kept: there is no pixel buffer as in Unity, and LoadImage stores the
        /// raw file bytes rather than decoded pixels.
        /// </summary>
        public Texture2D(int w, int h) { this.w = w; this.h = h; }
    }

    public class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public static class ImageConversion
    {
        /// <summary>Keeps the bytes; width and height from a PNG or JPEG header (else 1x1).</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            tex.data = data;
            tex.w = tex.h = 1;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                tex.w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                tex.h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 8 < data.Length && data[i] == 0xFF;)
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    tex.h = data[i + 5] << 8 | data[i + 6];
                    tex.w = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
                i += 2 + (data[i + 2] << 8 | data[i + 3]);
            }
            return false;
        }
    }

    /// <summary>Reads file:// URLs and plain paths at once; other schemes fail with an error.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
                else if (url.Contains("://")) error = "unsupported URL";
                else bytes = File.ReadAllBytes(url);
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                if (bytes == null) return null;
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }

    /// <summary>Player hook Register(path, asset); otherwise a file under Root (path + .bytes/.txt/.json) as a TextAsset.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string Root;

        public static void Register(string path, Object asset) => registered[path] = asset;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset)) return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            if (Root == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in new[] { ".bytes", ".txt", ".json" })
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>
        /// Nothing is unloaded, and the operation is done from the start; Unity frees unreferenced
        /// assets and completes the operation over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
        internal static void Clear() => registered.Clear();
    }

    // ---------------------------------------------------------------- coroutines

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>isDone and progress are virtual so UnityWebRequestAsyncOperation can report its request.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // ---------------------------------------------------------------- static services

    public static class Time
    {
        public static float deltaTime => (float)Engine.delta;
        /// <summary>
        /// Always 1/60 s, while Unity measures the real time the frame took.
        /// </summary>
        public static float unscaledDeltaTime => Engine.Step;
        /// <summary>FixedUpdate runs once a frame, so its step is the frame's (scaled) step.</summary>
        public static float fixedDeltaTime => (float)Engine.delta;
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1;
        public static int frameCount => Engine.frame;
    }

    /// <summary>
    /// Members are numbered in declaration order (None 0, Backspace 1, Space 5, A 18), unlike
    /// Unity, where Backspace is 8, Space 32 and A 97, so a key saved or cast as a number does not
    /// map across.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Plus, Minus,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMinus, KeypadPlus, UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
    }

    /// <summary>Reads what the player queued (Press, Release, SetMouse, MouseDown, MouseUp) before a frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static Vector3 mouse, lastMouse;

        public static void Press(KeyCode k) { held.Add(k); down.Add(k); }
        public static void Release(KeyCode k) => held.Remove(k);
        public static void SetMouse(Vector3 pos) => mouse = pos;
        public static void MouseDown(int b) { mouseHeld[b] = true; mouseDown[b] = true; }
        public static void MouseUp(int b) { mouseHeld[b] = false; mouseUp[b] = true; }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButton(int b) => mouseHeld[b];
        public static bool GetMouseButtonDown(int b) => mouseDown[b];
        public static bool GetMouseButtonUp(int b) => mouseUp[b];
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Always empty, so typed text never arrives, while Unity returns the characters typed this
        /// frame.
        /// </summary>
        public static string inputString => "";
        public static bool anyKey => held.Count > 0 || mouseHeld.Any(b => b);
        public static bool anyKeyDown => down.Count > 0 || mouseDown.Any(b => b);
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount => 0;
        /// <summary>
        /// Every index gives an empty touch, while Unity throws for an index outside 0 to
        /// touchCount - 1.
        /// </summary>
        public static Touch GetTouch(int index) => default;

        /// <summary>
        /// Only the mouse axes move: each is the pointer's change since the last frame times 0.1,
        /// so 30 pixels to the right gives 3. Every other name, Horizontal and Vertical included,
        /// reads 0 here, while Unity's default axes follow the arrow and WASD keys and an undefined
        /// axis name throws.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => (mouse.x - lastMouse.x) * 0.1f,
            "Mouse Y" => (mouse.y - lastMouse.y) * 0.1f,
            _ => 0
        };

        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
            lastMouse = mouse;
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            Array.Clear(mouseHeld);
            mouse = lastMouse = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080. SetResolution changes only currentResolution and fullScreen,
        /// while Unity's Screen.width and height follow the actual window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };

        /// <summary>Stored: currentResolution and fullScreen take the values.</summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            currentResolution = new Resolution { width = w, height = h };
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(1920, 1080, true);
        static Screen() => Reset();
    }

    /// <summary>
    /// The numbers differ from Unity's, where OSXPlayer is 1 and WindowsPlayer is 2, so a platform
    /// saved or cast as a number does not carry over.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer = 0, WindowsPlayer = 1, IPhonePlayer = 2, Android = 3, LinuxPlayer = 4 }

    /// <summary>
    /// English is 0 here; Unity's list starts with Afrikaans and holds many more languages, so the
    /// numbers do not match.
    /// </summary>
    public enum SystemLanguage { English, French, German, Spanish, Italian, Portuguese, Dutch, Unknown }

    public static class Application
    {
        /// <summary>Player hooks: set by the player (tests: a temp folder / the repo's StreamingAssets).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-player-data");
        public static string streamingAssetsPath { get; set; } = "StreamingAssets";
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Stored only: frames advance by Engine.Step whatever this is set to, while Unity paces
        /// its frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set by Quit; the player then sends OnApplicationQuit and stops.</summary>
        public static bool QuitRequested;
        /// <summary>The last URL OpenURL was asked to open: it is logged, not opened.</summary>
        public static string LastOpenedURL;
        public static void Quit() => QuitRequested = true;
        public static void OpenURL(string url) => Debug.Log("[open] " + (LastOpenedURL = url));
    }

    /// <summary>Log to standard output; warnings and errors to standard error (and Engine.Errors).</summary>
    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine(Text(message));

        public static void LogError(object message)
        {
            Engine.Errors.Add(Text(message));
            Console.Error.WriteLine(Text(message));
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }

        static string Text(object message) => message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints, and only in memory: nothing is written to disk, so values last until
        /// Engine.Reset or the end of the process, unlike Unity, which persists them between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        /// <summary>Forgets every key (Engine.Reset calls it).</summary>
        public static void Clear() => ints.Clear();
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType t) => new TouchScreenKeyboard { text = text };
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    public static class Physics2D
    {
        /// <summary>The enabled box colliders (active in the scene, layer in the mask) whose box holds the ray's x,y; nearest z first.</summary>
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = -5)
        {
            Engine.colliders.RemoveAll(c => c.dead);
            // Only BoxCollider2D is hit. Distance and the ray's direction are ignored, and each
            // hit's point is the ray's origin, while Unity casts along the ray and reports where
            // it meets each collider.
            var hits = Engine.colliders.OfType<BoxCollider2D>()
                .Where(c => c.isActiveAndEnabled && !c.go.isAsset && (layerMask & (1 << c.go.layer)) != 0 && Holds(c, ray.origin))
                .OrderBy(c => c.transform.position.z).Take(results.Length).ToList();
            for (int i = 0; i < hits.Count; i++) results[i] = new RaycastHit2D { collider = hits[i], point = ray.origin };
            return hits.Count;
        }

        static bool Holds(BoxCollider2D c, Vector3 p)
        {
            var s = c.transform.lossyScale;
            var centre = c.transform.position + (Vector3)c.offset;
            return Math.Abs(p.x - centre.x) <= Math.Abs(c.size.x * s.x) / 2 && Math.Abs(p.y - centre.y) <= Math.Abs(c.size.y * s.y) / 2;
        }
    }

    public static class RectTransformUtility
    {
        static Vector3 World(RectTransform rect, Vector2 screenPoint) =>
            new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, rect.position.z);

        /// <summary>
        /// The camera is ignored and the result is always true. The screen point is shifted by half
        /// the screen, so (960, 540) becomes (0, 0), and it is placed at the rect's z. Unity
        /// projects through the camera and returns false when the ray misses the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(World(rect, screenPoint));
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = World(rect, screenPoint);
            return true;
        }
    }

    // ---------------------------------------------------------------- the stand-in's own API

    /// <summary>
    /// Runs the frames and keeps the live objects. Per frame (1/60 s): pending Starts, FixedUpdate,
    /// Update, Invoke timers and animation events, coroutines, tweens, LateUpdate, WaitForEndOfFrame,
    /// destroys, scene loads, then input "down/up" states clear.
    /// </summary>
    public static class Engine
    {
        public const float Step = 1f / 60;
        internal static int frame, deferDepth, assetDepth;
        internal static double time, unscaledTime, delta = Step;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> pending = new List<Component>(), behaviours = new List<Component>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        /// <summary>Every error and exception logged since the last Reset (tests check it is empty).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static int FrameCount => frame;

        /// <summary>The live root objects of the scene, DontDestroyOnLoad ones included, in creation order.</summary>
        public static List<GameObject> Roots
        {
            get
            {
                objects.RemoveAll(g => g.dead);
                return objects.Where(g => g.tr.parentT == null).ToList();
            }
        }

        public static void Frame()
        {
            frame++;
            delta = Step * Time.timeScale;
            time += delta;
            unscaledTime += Step;
            RunStarts();
            Send("FixedUpdate");
            RunStarts();
            Send("Update");
            RunTimers();
            RunCoroutines(false);
            try { DG.Tweening.DOTween.Step((float)delta, Step); }
            catch (Exception e) { Debug.LogException(e); }
            Send("LateUpdate");
            RunCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in queue) DestroyNow(o);
            }
            behaviours.RemoveAll(c => c.dead);
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Run(float seconds) => Frames((int)Math.Round(seconds / Step));

        /// <summary>Destroys everything and clears scenes, registrations, time, input and the libraries' state.</summary>
        public static void Reset()
        {
            foreach (var root in Roots) DestroyNow(root);
            objects.Clear(); pending.Clear(); behaviours.Clear(); colliders.Clear();
            coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
            frame = deferDepth = assetDepth = 0;
            time = unscaledTime = 0;
            delta = Step;
            Time.timeScale = 1;
            SceneManager.Clear();
            Resources.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
            Screen.Reset();
            Random.InitState(Random.DefaultSeed);
            Cursor.visible = true;
            Application.isEditor = Application.QuitRequested = false;
            Application.LastOpenedURL = null;
            Debug.isDebugBuild = false;
            EventSystem.PointerOverUI = false;
            EventSystem.Clicks.Clear();
            EventSystem.current = null;
            DG.Tweening.DOTween.Clear();
            PathologicalGames.PoolManager.Clear();
            I2.Loc.LocalizationManager.Clear();
            Errors.Clear();
        }

        /// <summary>Builds a prefab: objects made inside are assets (in no scene, never awakened or updated).</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        /// <summary>Runs a scene builder with Awake/OnEnable deferred until it returns.</summary>
        internal static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { deferDepth--; }
            if (deferDepth == 0) Flush();
        }

        // -------- messages

        sealed class Message { public MethodInfo method; public int args; public Type argType; }
        static readonly Dictionary<(Type, string), Message> messages = new Dictionary<(Type, string), Message>();
        static readonly string[] updates = { "Start", "Update", "LateUpdate", "FixedUpdate" };

        /// <summary>The method a message of that name reaches: most derived first, private included, no parameter preferred to one.</summary>
        static Message FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var msg)) return msg;
            for (var t = type; t != null && msg == null && t != typeof(Object); t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null)
                    msg = new Message { method = found, args = found.GetParameters().Length, argType = found.GetParameters().FirstOrDefault()?.ParameterType };
            }
            return messages[(type, name)] = msg;
        }

        /// <summary>The first method of that name, most derived first, private included (StartCoroutine and Invoke by name).</summary>
        internal static MethodInfo MethodNamed(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Sends a message by name; exceptions are logged, as Unity does.</summary>
        internal static object Call(object target, string name, object arg = null)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return null;
            try
            {
                var args = m.args == 0 ? null : new[] { arg ?? (m.argType.IsValueType ? Activator.CreateInstance(m.argType) : null) };
                return m.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static void Send(string message)
        {
            foreach (var c in behaviours.ToArray())
                if (c.started && c.enabledState && !c.dead) Call(c, message);
        }

        static void RunStarts()
        {
            foreach (var c in behaviours.ToArray())
            {
                if (c.started || !c.enabledState || c.dead) continue;
                c.started = true;
                if (Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledFlag;

        /// <summary>Blank art, Awake (once), then OnEnable if enabled and still active.</summary>
        static void Wake(Component c)
        {
            if (c.dead || c.go == null || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (!IsStub(c.GetType())) FillBlanks(c);
                if (updates.Any(u => FindMessage(c.GetType(), u) != null)) behaviours.Add(c);
                Call(c, "Awake");
                if (c.dead || !c.go.activeInHierarchy) return;
            }
            if (IsEnabled(c) && !c.enabledState)
            {
                c.enabledState = true;
                Call(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Call(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void Added(Component c)
        {
            if (c.go.isAsset) return;
            if (c is Collider2D col) colliders.Add(col);
            if (deferDepth > 0) pending.Add(c);
            else Wake(c);
        }

        internal static void Activate(GameObject go)
        {
            if (go.isAsset) return;
            if (deferDepth > 0) { pending.AddRange(go.GetComponentsInChildren<Component>(true)); return; }
            foreach (var c in go.components.ToArray())
            {
                Wake(c);
                if (!go.activeInHierarchy) return;
            }
            foreach (var child in go.tr.children.ToArray())
                if (go.activeInHierarchy) Activate(child.go);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var c in go.components.ToArray()) Disable(c);
            foreach (var child in go.tr.children.ToArray()) Deactivate(child.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || !b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabledFlag) Wake(b);
            else if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
        }

        /// <summary>Deferred Awake/OnEnable, in creation order.</summary>
        static void Flush()
        {
            while (pending.Count > 0)
            {
                var batch = pending.Distinct().OrderBy(c => c.GetInstanceID()).ToList();
                pending.Clear();
                foreach (var c in batch) Wake(c);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                if (c.dead || c is Transform) return;
                if (!c.go.isAsset) Disable(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.go.components.Remove(c);
                c.dead = true;
                return;
            }
            if (!(obj is GameObject go) || go.dead) return;
            if (go.activeInHierarchy) Deactivate(go);
            var all = go.GetComponentsInChildren<Component>(true);
            foreach (var comp in all)
                if (comp.awoken && !comp.dead) Call(comp, "OnDestroy");
            go.tr.SetParentRaw(null);
            foreach (var comp in all)
            {
                comp.dead = true;
                comp.go.dead = true;
            }
        }

        internal static IEnumerable<T> Find<T>() where T : Object
        {
            foreach (var g in objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (g is T t) yield return t;
                foreach (var c in g.components)
                    if (c is T tc) yield return tc;
            }
        }

        // -------- timers (Invoke, animation events)

        internal sealed class Timer { public Component owner; public double due; public int frame; public Action act; }

        internal static void AddTimer(Component owner, float seconds, Action act) =>
            timers.Add(new Timer { owner = owner, due = time + seconds, frame = frame, act = act });

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.frame < frame && time + 1e-5 >= t.due).OrderBy(t => t.due).ToList())
            {
                timers.Remove(t);
                if (!t.owner) continue;
                try { t.act(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // -------- coroutines

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            owner.routines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopRoutine(Coroutine c)
        {
            c.done = true;
            c.owner.routines.Remove(c);
            coroutines.Remove(c);
        }

        /// <summary>Runs the coroutine to its next yield; a nested IEnumerator runs at once, inside it.</summary>
        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    StopRoutine(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    StopRoutine(c);
                    foreach (var waiting in coroutines.ToArray())
                        if (waiting.wait == c && !waiting.done) Resume(waiting);
                    return;
                }
                var y = e.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.waitFrame = frame;
                if (y is WaitForSeconds w) c.until = time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForEndOfFrame) return true;
            if (frame <= c.waitFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return time + 1e-5 >= c.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready;
                try { ready = Ready(c); }
                catch (Exception e) { Debug.LogException(e); StopRoutine(c); continue; }
                if (ready) Resume(c);
            }
        }

        // -------- blank art (rule 9)

        static bool IsStub(Type t) => t.Assembly == typeof(Engine).Assembly;

        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        /// <summary>A class Unity serializes inline: [Serializable], not an engine object, not a collection or a system type.</summary>
        static bool IsPlain(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly;

        static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (var t = type; t != null && !IsStub(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>
        /// As Unity's deserialization leaves them: each null serialized field of an engine component
        /// type (or GameObject) gets a child object named after the field carrying it; each null
        /// [Serializable] plain class field a new instance (filled the same way); a null string "".
        /// </summary>
        public static void FillBlanks(Component component) => Fill(component, component, 0);

        static void Fill(object target, Component owner, int depth)
        {
            foreach (var f in GameFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (owner != null && (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && IsStub(ft) && !ft.IsAbstract
                    && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))))
                {
                    var child = new GameObject(f.Name);
                    child.tr.SetParentRaw(owner.transform);
                    f.SetValue(target, ft == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(ft) ? child.tr : (object)child.AddComponent(ft));
                }
                else if (IsPlain(ft) && depth < 7)
                {
                    var v = New(ft);
                    Fill(v, null, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }

        // -------- Instantiate (rule 5)

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // MemberwiseClone copies fields as they stand, so lists, arrays and nested objects
                // are shared with the original, while Unity's Instantiate of an asset copies its
                // serialized data.
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            deferDepth++;
            try
            {
                var root = CloneTree(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.tr.SetParentRaw(parent);
                else if (src.tr.parentT != null) { root.tr.lpos = src.tr.position; root.tr.leuler = src.tr.eulerAngles; }
                if (placed) { root.tr.position = position; root.tr.rotation = rotation; }
            }
            finally { deferDepth--; }
            if (deferDepth == 0) Flush();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { active = src.active, tag = src.tag, layer = src.layer };
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lpos = src.tr.lpos;
            g.tr.leuler = src.tr.leuler;
            g.tr.lscale = src.tr.lscale;
            g.tr.sizeDelta = src.tr.sizeDelta;
            foreach (var c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                g.Attach(nc);
                map[c] = nc;
                Added(nc);
            }
            foreach (var child in src.tr.children) CloneTree(child.go, map).tr.SetParentRaw(g.tr);
            return g;
        }

        static readonly HashSet<Type> bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(object) };

        /// <summary>Game types: serialized fields. The stand-ins' own types: every field but delegates and [NonSerialized] ones.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = src.GetType(); !bases.Contains(t); t = t.BaseType)
            {
                bool stub = IsStub(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (stub ? f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) : !IsSerialized(f) || !Serializable(f.FieldType)) continue;
                    if (TryCopy(f.GetValue(src), stub, map, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || IsPlain(t) || (t.IsValueType && (IsStub(t) || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)));
        }

        static bool TryCopy(object v, bool stub, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            switch (v)
            {
                case null: case string _: case ValueType _: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case Delegate _: return false;
                case UnityEventBase e: result = e.CloneWith(x => map.TryGetValue(x, out var n) ? n : x); return true;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        if (TryCopy(a.GetValue(i), stub, map, depth + 1, out var item)) na.SetValue(item, i);
                    result = na;
                    return true;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) nl.Add(TryCopy(x, stub, map, depth + 1, out var item2) ? item2 : null);
                    result = nl;
                    return true;
            }
            var type = v.GetType();
            if (depth > 10 || !(IsPlain(type) || (stub && IsStub(type) && !(v is IEnumerable)))) return stub;
            result = New(type);
            CopyFields(v, result, map, depth + 1);
            return true;
        }
    }
}
