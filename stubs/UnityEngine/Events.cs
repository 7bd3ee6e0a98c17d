// Plain stand-in for UnityEngine.Events, written from this project's calls: UnityEvent keeps the
// calls a scene or prefab sets (persistent: a target and a method name, copied by Instantiate) and
// the listeners code adds at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase : ICloneRemap
    {
        internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        /// <summary>A call set in the inspector: the named public method (or property setter) of target,
        /// with arg when given, else with the event's own argument.</summary>
        internal void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));

        public int GetPersistentEventCount() => persistent.Count;

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var (target, method, arg) in persistent.ToArray())
            {
                if (target == null) continue;
                var ms = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method || m.Name == "set_" + method).ToArray();
                var args = arg != null ? new[] { arg } : eventArgs;
                var mi = ms.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (mi == null) { Debug.LogError($"UnityEvent: {target.GetType().Name} has no method {method}"); continue; }
                try { mi.Invoke(target, mi.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        object ICloneRemap.CloneRemapped(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => (remap(p.target), p.method, p.arg)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
