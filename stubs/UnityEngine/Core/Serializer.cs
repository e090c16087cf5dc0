// Stand-in for Unity's serializer rules (outside code: Unity engine): which fields are serialized,
// the defaults a new object's serialized fields get, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly stubAssembly = typeof(Serializer).Assembly;

        internal static FieldInfo[] AllFields(Type t)
        {
            var list = new List<FieldInfo>();
            for (Type c = t; c != null && c != typeof(Object) && c != typeof(object); c = c.BaseType)
            {
                list.AddRange(c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            return list.Where(f => f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Transform) && f.DeclaringType != typeof(Behaviour) && f.DeclaringType != typeof(MonoBehaviour)).ToArray();
        }

        internal static FieldInfo[] SerializedFields(Type t)
        {
            if (_fields.TryGetValue(t, out FieldInfo[] found)) return found;
            found = AllFields(t).Where(f => !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType)).ToArray();
            _fields[t] = found;
            return found;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }
        private static bool IsElementType(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t); }
        internal static bool IsSerializableClass(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false)) && !t.IsPrimitive && t != typeof(string)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        #region Defaults
        internal static void ApplyDefaults(object obj) { ApplyDefaults(obj, 0); }
        private static void ApplyDefaults(object obj, int depth)
        {
            // Nested serializable classes get defaults only down to depth 7 in this stub, while
            // Unity's serializer goes down to its depth limit of 10.
            if (obj == null || depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                object value = f.GetValue(obj);
                Type t = f.FieldType;
                if (value == null)
                {
                    value = DefaultFor(t, depth);
                    if (value != null) f.SetValue(obj, value);
                }
                else if (IsSerializableClass(t) && !typeof(Object).IsAssignableFrom(t))
                {
                    ApplyDefaults(value, depth + 1);
                    if (t.IsValueType) f.SetValue(obj, value);
                }
            }
        }
        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!t.IsValueType && IsSerializableClass(t) && !typeof(Object).IsAssignableFrom(t) && depth < 7)
            {
                object o;
                try { o = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { return null; }
                ApplyDefaults(o, depth + 1);
                return o;
            }
            return null;
        }
        #endregion

        #region Copy
        /// <summary>Copies a value as the serializer would: serializable classes, lists and arrays anew,
        /// engine objects by reference, pointed at their clone where the map holds one.</summary>
        internal static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth = 0)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out Object clone) ? clone : o;
            // The copy follows the value's runtime type, and declared is not used. So an instance
            // of a subclass stays a subclass and keeps its extra fields. Unity serializes a plain
            // class field by its declared type, so its copy would lose those fields.
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, t.GetGenericArguments()[0], map, depth + 1));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                return copy;
            }
            return value;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Assembly == stubAssembly;
            FieldInfo[] fields = engineType ? AllFields(source.GetType()) : SerializedFields(source.GetType());
            foreach (FieldInfo f in fields)
            {
                if (f.IsLiteral || (f.IsInitOnly && !engineType)) continue;
                object value = f.GetValue(source);
                f.SetValue(target, engineType && !(value is Object) ? CopyEngineValue(value) : CopyValue(value, f.FieldType, map));
            }
        }
        private static object CopyEngineValue(object value)
        {
            if (value is ICloneable c && !(value is string)) return c.Clone();
            if (value != null && value.GetType().IsGenericType && value is IList list && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                return copy;
            }
            return value;
        }
        #endregion
    }

    /// <summary>Instantiate: clones a GameObject hierarchy or an asset.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.all.Add(so);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            PlayerLoop.BeginBatch();
            try
            {
                GameObject root = CloneTree(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
                }
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, worldPositionStays);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                return map[original];
            }
            finally
            {
                PlayerLoop.EndBatch();
            }
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            map[source] = clone;
            clone.layer = source.layer;
            clone.tag = source.tag;
            if (source.transform is RectTransform srt)
            {
                var rt = new RectTransform();
                clone.ReplaceTransform(rt);
                Serializer.CopyFields(srt, rt, map);
            }
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AttachComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                if (copy is MonoBehaviour mb) PlayerLoop.Register(mb, clone);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            clone.SetActive(source.activeSelf);
            return clone;
        }
    }
}
