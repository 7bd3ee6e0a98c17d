// Plain stand-in for UnityEngine's attributes, PlayerPrefs (kept in a file under the persistent data
// path) and JsonUtility (handed on to System.Text.Json, fields included), written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Inspector attributes are plain markers here, PlayerPrefs keeps type-tagged strings in a JSON
    /// file that each change rewrites at once, and JsonUtility goes through System.Text.Json with
    /// fields included.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    /// <summary>
    /// The line counts are ignored in this stub, where Unity keeps them as minLines and maxLines.
    /// </summary>
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    /// <summary>
    /// The height is dropped in this stub, where Unity keeps it in a height field.
    /// </summary>
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public static class PlayerPrefs
    {
        // Each value is kept with its kind ("i:", "f:", "s:"), as Unity keeps ints, floats and strings apart.
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity holds changes in memory until Save
        /// or quitting.
        /// </summary>
        static void Set(string key, string kind, string v) { Values[key] = kind + v; Save(); }
        static bool TryGet(string key, string kind, out string v)
        {
            v = null;
            if (!Values.TryGetValue(key, out var raw) || !raw.StartsWith(kind)) return false;
            v = raw.Substring(kind.Length);
            return true;
        }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        /// <summary>Forgets what is held in memory, so the next read comes from the file (a new start of the game).</summary>
        internal static void Reload() { values = null; }

        public static void SetInt(string key, int v) => Set(key, "i:", v.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float v) => Set(key, "f:", v.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string v) => Set(key, "s:", v ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, "i:", out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, "f:", out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, "s:", out var v) ? v : defaultValue;
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With fields on, System.Text.Json also writes public properties and skips private
        /// [SerializeField] fields, unlike Unity's JsonUtility.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        /// <summary>Sets each field the text names, leaving the others as they are.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            var type = objectToOverwrite.GetType();
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, options));
            }
        }
    }
}
