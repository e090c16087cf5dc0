// Stand-in for UnityEngine.ScriptableObject (outside code: Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A data asset.</summary>
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(so);
            all.Add(so);
            // An exception thrown in Awake or OnEnable reaches the caller wrapped by reflection in
            // this stub, whereas Unity logs it instead.
            so.SendMessage("Awake");
            so.SendMessage("OnEnable");
            return so;
        }
        internal void SendMessage(string method)
        {
            System.Reflection.MethodInfo m = MessageTable.FindMethod(GetType(), method);
            if (m != null && m.GetParameters().Length == 0 && m.DeclaringType != typeof(ScriptableObject)) m.Invoke(this, null);
        }
        internal override void DestroyNow() { base.DestroyNow(); all.Remove(this); }
    }
}
