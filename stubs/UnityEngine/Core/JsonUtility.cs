// Stand-in for UnityEngine.JsonUtility (outside code: Unity engine): JSON over serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>Writes and reads the serialized fields of an object as JSON.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType(), 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            object obj = Activator.CreateInstance(type, true);
            if (string.IsNullOrEmpty(json)) return obj;
            return ReadInto(JsonNode.Parse(json) as JsonObject, obj);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            ReadInto(JsonNode.Parse(json) as JsonObject, objectToOverwrite);
        }

        private static JsonNode Write(object value, Type declared, int depth)
        {
            if (declared.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (value is Object || typeof(Object).IsAssignableFrom(declared))
            {
                if (depth == 0 && value != null) return WriteFields(value, depth);
                return new JsonObject { ["instanceID"] = Object.IsAlive(value as Object) ? ((Object)value).GetInstanceID() : 0 };
            }
            switch (value)
            {
                case null: return declared == typeof(string) ? JsonValue.Create("") : Serializer.IsSerializableType(declared) && !declared.IsPrimitive ? Write(Serializer.DefaultFor(declared, 0), declared, depth) : null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case char c: return JsonValue.Create((int)c);
            }
            if (declared.IsPrimitive) return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            if (value is IList list)
            {
                Type element = declared.IsArray ? declared.GetElementType() : declared.GetGenericArguments()[0];
                var arr = new JsonArray();
                foreach (object item in list) arr.Add(Write(item, element, depth + 1));
                return arr;
            }
            return WriteFields(value, depth);
        }
        private static JsonObject WriteFields(object value, int depth)
        {
            var obj = new JsonObject();
            if (depth > 10) return obj;
            foreach (FieldInfo f in Serializer.SerializedFields(value.GetType())) obj[f.Name] = Write(f.GetValue(value), f.FieldType, depth + 1);
            return obj;
        }

        internal static object ReadInto(JsonObject node, object target)
        {
            if (node == null) return target;
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                if (!node.TryGetPropertyValue(f.Name, out JsonNode child)) continue;
                f.SetValue(target, Read(child, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        internal static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = node as JsonObject;
                if (o != null && o.TryGetPropertyValue("resource", out JsonNode path)) return Resources.Load(path.GetValue<string>(), type);
                if (o != null && o.TryGetPropertyValue("instanceID", out JsonNode id)) return FindById(id.GetValue<int>());
                return null;
            }
            if (type == typeof(string)) return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            if (type == typeof(bool)) return node.GetValueKind() == JsonValueKind.True || (node.GetValueKind() == JsonValueKind.Number && node.GetValue<double>() != 0);
            if (type.IsEnum) return Enum.ToObject(type, node.GetValueKind() == JsonValueKind.String ? Enum.Parse(type, node.GetValue<string>()) : (object)Convert.ToInt64(node.GetValue<double>()));
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = ((JsonArray)node).Select(n => Read(n, element, null)).ToList();
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object target = existing ?? Serializer.DefaultFor(type, 0) ?? Activator.CreateInstance(type, true);
            return ReadInto(node as JsonObject, target);
        }

        private static Object FindById(int id)
        {
            if (id == 0) return null;
            foreach (GameObject go in GameObject.all)
            {
                if (go.GetInstanceID() == id) return go;
                foreach (Component c in go.components) if (c.GetInstanceID() == id) return c;
            }
            return ScriptableObject.all.FirstOrDefault(s => s.GetInstanceID() == id);
        }
    }
}
