// Stand-in for UnityEngine.Resources, ScriptableObject and TextAsset (Unity engine): assets read from files under <program>/Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal void SendCreated()
        {
            foreach (var message in new[] { "Awake", "OnEnable" })
                for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    try { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); } catch (Exception e) { Debug.LogException(e); }
                    break;
                }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (s_Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".json")) return null;
                using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                Fill(so, doc.RootElement, 0);
                so.SendCreated();
                result = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in s_TextExtensions)
                    if (File.Exists(file + ext)) { result = new TextAsset(File.ReadAllText(file + ext)); break; }
            }
            if (result is null) return null;
            result.name = Path.GetFileName(path);
            s_Cache[(path, type)] = result;
            return result;
        }

        internal static void Reset() => s_Cache.Clear();

        // JSON properties are serialized field names; nested objects and arrays fill [Serializable] classes, arrays and lists.
        private static void Fill(object target, JsonElement json, int depth)
        {
            foreach (var property in json.EnumerateObject())
            {
                FieldInfo field;
                try { field = Inspector.FindField(target.GetType(), property.Name); }
                catch (MissingFieldException) { Debug.LogWarning($"{target.GetType().Name} has no field '{property.Name}'"); continue; }
                field.SetValue(target, Read(property.Value, field.FieldType, depth + 1));
            }
        }

        private static object Read(JsonElement json, Type type, int depth)
        {
            if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type)) return json.ValueKind == JsonValueKind.String ? Load(json.GetString(), type) : null;
            var element = Inspector.ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                foreach (var item in json.EnumerateArray()) items.Add(Read(item, element, depth));
                return Inspector.Convert(items, type);
            }
            object value = Inspector.New(type);
            if (depth < 20) Fill(value, json, depth);
            return value;
        }
    }
}
