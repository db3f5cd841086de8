// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of an object's fields by Unity's rules: public fields and
// [SerializeField] private fields (no properties, no static/readonly/[NonSerialized] fields), nested [Serializable]
// classes and structs, arrays and List<T>; enums as numbers, null strings as "", engine objects as {"instanceID":n};
// the top level must be an object. Written over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        private static JsonSerializerOptions WriteOptions(bool pretty) => new JsonSerializerOptions
        {
            WriteIndented = pretty,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || obj is IList) return "{}";
            return WriteObject(obj, 0).ToJsonString(WriteOptions(prettyPrint));
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = NewInstance(type);
            target = ReadInto(target, Parse(json), 0);
            return target;
        }

        private static JsonObject Parse(string json)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json, null, ReadOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
            return o;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (UnityHost.IsSerialized(f) && !IsEngineBookkeeping(f)) yield return f;
        }

        private static bool IsEngineBookkeeping(FieldInfo f)
            => f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour);

        private static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing ----

        private static JsonObject WriteObject(object obj, int depth)
        {
            var o = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType())) o[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            return o;
        }

        private static JsonNode WriteValue(object value, Type type, int depth)
        {
            if (type == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(bool)) return JsonValue.Create((bool)value);
            if (type == typeof(float)) return JsonValue.Create((float)value);
            if (type == typeof(double)) return JsonValue.Create((double)value);
            if (type == typeof(char)) return JsonValue.Create((int)(char)value);
            if (type.IsPrimitive) return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            if (typeof(Object).IsAssignableFrom(type))
                return new JsonObject { ["instanceID"] = value is Object uo && uo ? uo.GetInstanceID() : 0 };
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var a = new JsonArray();
                if (value is IList list)
                    foreach (object item in list) a.Add(WriteValue(item, element, depth + 1));
                return a;
            }
            if (depth > 10) return new JsonObject();
            return WriteObject(value ?? NewInstance(type), depth);
        }

        // ---- reading ----

        private static object ReadInto(object target, JsonObject node, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!node.TryGetPropertyValue(f.Name, out JsonNode value)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target), depth + 1));
            }
            return target;
        }

        private static object ReadValue(JsonNode node, Type type, object existing, int depth)
        {
            if (type == typeof(string))
            {
                if (node == null) return "";
                if (node is JsonValue sv && sv.TryGetValue(out string s)) return s;
                return node is JsonValue ? node.ToJsonString() : existing;
            }
            if (type.IsEnum)
                return node is JsonValue ev && ev.TryGetValue(out long l) ? Enum.ToObject(type, l) : existing;
            if (type == typeof(bool))
                return node is JsonValue bv && bv.TryGetValue(out bool b) ? b : existing;
            if (type.IsPrimitive)
            {
                if (!(node is JsonValue nv)) return existing;
                if (type == typeof(float) || type == typeof(double))
                    return nv.TryGetValue(out double d) ? Convert.ChangeType(d, type, CultureInfo.InvariantCulture) : existing;
                return nv.TryGetValue(out decimal m) ? Convert.ChangeType(Math.Truncate(m), type, CultureInfo.InvariantCulture) : existing;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (node is JsonArray arr)
                    foreach (JsonNode item in arr)
                        items.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, depth + 1));
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                    return result;
                }
                var l2 = (IList)Activator.CreateInstance(type);
                foreach (object item in items) l2.Add(item);
                return l2;
            }
            if (depth > 10) return existing;
            object target = existing ?? NewInstance(type);
            return node is JsonObject o ? ReadInto(target, o, depth) : target;
        }
    }
}
