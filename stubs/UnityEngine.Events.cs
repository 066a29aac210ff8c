// Stand-in for UnityEngine.Events (Unity's serializable events): listeners in two lists, the
// persistent ones (what the Inspector wires; the player adds them) and the runtime ones.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount() => persistent.Count;
        public void RemoveAllListeners() => runtime.Clear();

        protected IEnumerable<Delegate> Calls()
        {
            var all = new List<Delegate>(persistent);
            all.AddRange(runtime);
            return all;
        }

        /// <summary>The copy Instantiate makes: persistent listeners only, their targets (or a lambda's captured objects) remapped to the clones.</summary>
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in persistent)
            {
                var target = Remap(d.Target, remap);
                copy.persistent.Add(ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }

        static object Remap(object target, Func<object, object> remap)
        {
            if (target is Object) return remap(target);
            if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return target;
            object copy = null;
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(target);
                var nv = v is Object ? remap(v) : v;
                if (ReferenceEquals(v, nv)) continue;
                copy ??= typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
                f.SetValue(copy, nv);
            }
            return copy ?? target;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        /// <summary>Player hook: a listener as the Inspector would wire it (counted by GetPersistentEventCount).</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        /// <summary>Player hook: a listener as the Inspector would wire it (counted by GetPersistentEventCount).</summary>
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }
}
