// Stand-in for DOTween (DG.Tweening): tweens that really move their targets over the engine's frames.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Kept for the callers; every ease runs linear here.</summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InOutQuint, InOutCirc, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
    public enum LoopType { Yoyo, Incremental }
    public enum PathMode { Full3D }
    public enum PathType { CatmullRom }
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// One animation. Values travel as float arrays from the start values, read when the delay
    /// ends, to the end values (start + value when relative), in a straight line.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal Func<float[]> get;
        internal Action<float[]> set;
        internal Action<Tween> onBegin;
        internal float[] end, from, to;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, speedBased, unscaled, snap, started, killed;
        internal TweenCallback onStart, onComplete;

        void Begin()
        {
            started = true;
            if (get != null)
            {
                from = get();
                to = new float[from.Length];
                for (int i = 0; i < to.Length; i++) to[i] = relative ? from[i] + end[i] : end[i];
                onBegin?.Invoke(this);
                if (speedBased)
                {
                    float d = 0;
                    for (int i = 0; i < to.Length; i++) d += (to[i] - from[i]) * (to[i] - from[i]);
                    duration = duration > 0 ? MathF.Sqrt(d) / duration : 0;
                }
            }
            onStart?.Invoke();
        }

        void Apply(int loop, float t)
        {
            if (set == null) return;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            float steps = (loopType == LoopType.Incremental ? loop : 0) + t;
            var v = new float[from.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = from[i] + (to[i] - from[i]) * steps;
                if (snap) v[i] = MathF.Round(v[i]);
            }
            set(v);
        }

        /// <summary>Moves the tween on by dt seconds; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (!started)
            {
                waited += dt;
                if (waited < delay - 1e-4f) return false;
                dt = Math.Max(0, waited - delay);
                Begin();
                if (killed) return true;
            }
            elapsed += dt;
            if (loops > 0 && elapsed >= duration * loops - 1e-4f)
            {
                Finish();
                return true;
            }
            int loop = duration > 0 ? (int)(elapsed / duration) : 0;
            Apply(loop, duration > 0 ? elapsed / duration - loop : 1);
            return false;
        }

        /// <summary>Jumps to the end (the end of the first loop when infinite) and fires OnComplete.</summary>
        internal void Finish()
        {
            killed = true;
            if (!started) Begin();
            Apply(Math.Max(loops, 1) - 1, 1);
            onComplete?.Invoke();
        }

        internal void Stop(bool complete)
        {
            if (killed) return;
            if (complete) Finish();
            else killed = true;
        }

        internal static Tweener Make(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration, bool snap = false)
            => DOTween.Add(new TweenerCore { target = target, get = get, set = set, end = end, duration = duration, snap = snap });

        internal static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
            => Make(target, () => new[] { get().a }, v => { var c = get(); c.a = v[0]; set(c); }, new[] { endValue }, duration);

        internal static float[] V(Vector3 v) => new[] { v.x, v.y, v.z };
        internal static Vector3 V3(float[] a) => new Vector3(a[0], a[1], a[2]);
    }

    public abstract class Tweener : Tween { }

    sealed class TweenerCore : Tweener { }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly List<Tween> born = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            born.Add(t);
            return t;
        }

        static Tween[] All()
        {
            var all = new List<Tween>(running);
            all.AddRange(born);
            return all.ToArray();
        }

        /// <summary>Called by the engine once a frame, after coroutines. Tweens made since the last Step start counting at the next one.</summary>
        internal static void Step(float scaledDelta, float unscaledDelta)
        {
            foreach (var t in running.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    if (t.Advance(t.unscaled ? unscaledDelta : scaledDelta)) t.killed = true;
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogError(e);
                }
            }
            running.RemoveAll(t => t.killed);
            running.AddRange(born.FindAll(t => !t.killed));
            born.Clear();
        }

        internal static void Clear()
        {
            running.Clear();
            born.Clear();
        }

        /// <summary>
        /// DOTween uses these values to set its tween capacities. This stub ignores both arguments,
        /// and its lists grow as needed.
        /// </summary>
        public static void SetTweensCapacity(int TWEENER_CAPACITY, int SEQUENCE_CAPACITY) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tween.Make(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => Tween.Fade(null, () => getter(), c => setter(c), endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return 0;
            foreach (var t in All())
            {
                if (t.killed || !ReferenceEquals(t.target, targetOrId)) continue;
                t.Stop(complete);
                n++;
            }
            return n;
        }

        /// <summary>
        /// The alsoCheckIfIsPlaying argument is ignored here, so any tween on the target that has
        /// not been killed counts. DOTween, when that argument is true, counts only tweens that are
        /// playing.
        /// </summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
            => targetOrId != null && Array.Exists(All(), t => !t.killed && ReferenceEquals(t.target, targetOrId));
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Add(new TweenerCore { delay = delay, onComplete = callback, unscaled = ignoreTimeScale });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        /// <summary>The duration given becomes a speed in units a second.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Stop(complete);
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => Tween.V(target.position), v => target.position = Tween.V3(v), Tween.V(endValue), duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => new[] { target.position.y },
                v => { var p = target.position; p.y = v[0]; target.position = p; }, new[] { endValue }, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => Tween.V(target.localPosition), v => target.localPosition = Tween.V3(v), Tween.V(endValue), duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => new[] { target.localPosition.x },
                v => { var p = target.localPosition; p.x = v[0]; target.localPosition = p; }, new[] { endValue }, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => new[] { target.localPosition.y },
                v => { var p = target.localPosition; p.y = v[0]; target.localPosition = p; }, new[] { endValue }, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Tween.Make(target, () => Tween.V(target.localScale), v => target.localScale = Tween.V3(v), Tween.V(endValue), duration);

        /// <summary>Fast turns each angle the short way (within 180 degrees); FastBeyond360 goes straight to the angles given.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = Tween.Make(target, () => Tween.V(target.localEulerAngles), v => target.localEulerAngles = Tween.V3(v), Tween.V(endValue), duration);
            if (mode == RotateMode.Fast)
                t.onBegin = tw =>
                {
                    for (int i = 0; i < 3; i++)
                        tw.to[i] = tw.from[i] + (((tw.to[i] - tw.from[i]) % 360 + 540) % 360 - 180);
                };
            return t;
        }

        /// <summary>Moves through the points in straight segments at even speed, from where the target is when the tween starts.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var pts = new Vector3[path.Length + 1];
            Array.Copy(path, 0, pts, 1, path.Length);
            // The pathType, pathMode, resolution and gizmoColor arguments are ignored, so a
            // CatmullRom path runs as straight segments here. DOTween curves such a path through
            // its points.
            var t = Tween.Make(target, () => new[] { 0f }, v => target.position = OnPath(pts, v[0]), new[] { 1f }, duration);
            t.onBegin = tw => pts[0] = target.position;
            return t;
        }

        static Vector3 OnPath(Vector3[] pts, float p)
        {
            float total = 0;
            for (int i = 1; i < pts.Length; i++) total += Dist(pts[i - 1], pts[i]);
            float d = p * total;
            for (int i = 1; i < pts.Length; i++)
            {
                float s = Dist(pts[i - 1], pts[i]);
                if (s > 0 && d <= s) return pts[i - 1] + (pts[i] - pts[i - 1]) * (d / s);
                d -= s;
            }
            return pts[pts.Length - 1];
        }

        static float Dist(Vector3 a, Vector3 b)
            => MathF.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));

        // Shakes hold the start values for their duration and end there.
        static Tweener Hold(Tweener t)
        {
            t.onBegin = tw => tw.to = (float[])tw.from.Clone();
            return t;
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);

        /// <summary>
        /// The strength is overwritten by Hold, and vibrato, randomness and fadeOut have no effect,
        /// so nothing moves during the shake. DOTween shakes the target randomly about its start
        /// values instead.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Hold(Tween.Make(target, () => Tween.V(target.localEulerAngles), v => target.localEulerAngles = Tween.V3(v), Tween.V(strength), duration));

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Hold(Tween.Make(target, () => Tween.V(target.localScale), v => target.localScale = Tween.V3(v), new[] { strength, strength, strength }, duration));
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Tween.Make(target, () => new[] { target.anchoredPosition.x, target.anchoredPosition.y },
                v => target.anchoredPosition = new Vector2(v[0], v[1]), new[] { endValue.x, endValue.y }, duration, snapping);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Tween.Make(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Tween.Fade(target, () => target.color, c => target.color = c, endValue, duration);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Tween.Fade(target, () => target.color, c => target.color = c, endValue, duration);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
            => Tween.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
            => Tween.Make(target, () => new float[] { target.maxVisibleCharacters },
                v => target.maxVisibleCharacters = (int)MathF.Round(v[0]), new float[] { endValue }, duration);
    }
}
