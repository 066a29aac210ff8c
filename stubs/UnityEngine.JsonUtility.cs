// Stand-in for Unity's JsonUtility: Unity's serialization rules on top of Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Public or [SerializeField] instance fields only (never properties, not [NonSerialized] or
    /// readonly), base class fields first. A field is written when its type is a primitive,
    /// string, enum (as its number), a [Serializable] class or struct (the engine's Vector2/3,
    /// Color... are), or a List or array of those. References to UnityEngine.Object are skipped.
    /// As in Unity, null strings are written "", null lists [] and null nested objects as new ones.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializer writer = Serializer(true), reader = Serializer(false);

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                writer.Serialize(w, obj);
            return text.ToString();
        }

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            using var r = new JsonTextReader(new StringReader(json));
            return reader.Deserialize(r, type);
        }

        /// <summary>Fields the JSON lacks keep their values; nested objects are filled in place, lists replaced.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json))
                return;
            using var r = new JsonTextReader(new StringReader(json));
            reader.Populate(r, objectToOverwrite);
        }

        static JsonSerializer Serializer(bool forWriting) => JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(forWriting),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Culture = CultureInfo.InvariantCulture,
        });

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            var element = ListElement(t);
            if (element != null)
                return ListElement(element) == null && IsSerializable(element);
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || t.Assembly == typeof(object).Assembly
                || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The element type of a one-dimensional array or a List, else null.</summary>
        internal static Type ListElement(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        /// <summary>The serialized fields of a type, base class first, stopping at the engine's own classes.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
                chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Engine.IsSerialized(f) && IsSerializable(f.FieldType))
                        fields.Add(f);
            return fields;
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            readonly bool forWriting;

            public UnityContractResolver(bool forWriting)
            {
                this.forWriting = forWriting;
                IgnoreSerializableInterface = true;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Like Unity, a class without a parameterless constructor is made without running one.
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                var names = new HashSet<string>();
                var fields = SerializedFields(type);
                for (int i = fields.Count - 1; i >= 0; i--)
                {
                    var f = fields[i];
                    if (!names.Add(f.Name))
                        continue; // a base field hidden by a derived one of the same name
                    var p = CreateProperty(f, memberSerialization);
                    p.PropertyName = f.Name;
                    p.Readable = p.Writable = true;
                    p.Ignored = false;
                    p.Order = null;
                    if (ListElement(f.FieldType) != null)
                        p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    if (forWriting && !f.FieldType.IsValueType && f.FieldType != f.DeclaringType)
                        p.ValueProvider = new NullAsDefault(p.ValueProvider, f.FieldType);
                    properties.Insert(0, p);
                }
                return properties;
            }
        }

        /// <summary>Writes a null string, list or nested object as Unity would: "", [] or a new one.</summary>
        sealed class NullAsDefault : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public NullAsDefault(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target) => inner.GetValue(target) ?? Default();

            object Default()
            {
                if (type == typeof(string))
                    return "";
                if (type.IsArray)
                    return Array.CreateInstance(type.GetElementType(), 0);
                return Engine.New(type);
            }
        }
    }
}
