// Stand-in for UnityEngine.JsonUtility
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// JSON with Unity's serialization rules: public and [SerializeField] fields (base class first), not
    /// [NonSerialized], static, const or readonly; primitives, strings, enums (as numbers), the engine's value
    /// types, 1-D arrays and List&lt;T&gt; of these, and [Serializable] classes and structs. Properties,
    /// dictionaries, nested collections and UnityEngine.Object references are left out.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        // Engine value types written by their fields although they carry no [Serializable].
        static readonly HashSet<Type> s_EngineValues = new HashSet<Type>
        {
            typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Bounds), typeof(LayerMask),
        };
        static readonly JsonDocumentOptions s_ParseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default;
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            using (JsonDocument document = Parse(json))
            {
                object result = New(typeof(T));
                ReadObject(document.RootElement, result);
                return (T)result;
            }
        }

        /// <summary>Reads the JSON's fields into an existing object; fields the JSON lacks keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json))
                return;
            using (JsonDocument document = Parse(json))
                ReadObject(document.RootElement, objectToOverwrite);
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options))
                WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, s_ParseOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            return s_Fields.GetOrAdd(type, t =>
            {
                var chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    // The engine's own object classes add no data fields.
                    if (c.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(c))
                        break;
                    chain.Insert(0, c);
                }
                var fields = new List<FieldInfo>();
                foreach (Type c in chain)
                {
                    foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                            continue;
                        if (IsSerializable(f.FieldType, true))
                            fields.Add(f);
                    }
                }
                return fields.ToArray();
            });
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Rect) || s_EngineValues.Contains(t))
                return true;
            if (ElementType(t) is Type element)
                return allowCollection && IsSerializable(element, false);
            // Object references are left out here, while Unity's ToJson writes them by instance
            // ID.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        // The element type of a 1-D array or List<T>, else null.
        static Type ElementType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            if (obj is ISerializationCallbackReceiver receiver)
                receiver.OnBeforeSerialize();
            writer.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (depth >= MaxDepth && !f.FieldType.IsValueType && f.FieldType != typeof(string))
                    continue;
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.FieldType, f.GetValue(obj), depth);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, Type t, object value, int depth)
        {
            if (t == typeof(string))
                writer.WriteStringValue((string)value ?? "");
            else if (t == typeof(bool))
                writer.WriteBooleanValue((bool)value);
            else if ((t == typeof(float) || t == typeof(double)) && !double.IsFinite(Convert.ToDouble(value)))
                writer.WriteStringValue(Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture));
            else if (t == typeof(float))
                writer.WriteNumberValue((float)value);
            else if (t == typeof(double))
                writer.WriteNumberValue((double)value);
            else if (t == typeof(ulong))
                writer.WriteNumberValue((ulong)value);
            else if (t == typeof(char))
                writer.WriteNumberValue((char)value);
            else if (t.IsPrimitive || t.IsEnum)
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (t == typeof(Rect))
            {
                var rect = (Rect)value;
                writer.WriteStartObject();
                writer.WriteNumber("x", rect.x);
                writer.WriteNumber("y", rect.y);
                writer.WriteNumber("width", rect.width);
                writer.WriteNumber("height", rect.height);
                writer.WriteEndObject();
            }
            else if (ElementType(t) is Type element)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IList)value)
                        WriteValue(writer, element, item, depth);
                }
                writer.WriteEndArray();
            }
            else
                // A missing nested object is written with its defaults, as Unity does.
                WriteObject(writer, value ?? New(t), depth + 1);
        }

        static void ReadObject(JsonElement json, object target)
        {
            if (json.ValueKind != JsonValueKind.Object)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
            }
            if (target is ISerializationCallbackReceiver receiver)
                receiver.OnAfterDeserialize();
        }

        // The value of json as type t; existing is kept when the JSON holds a different kind of value.
        static object ReadValue(JsonElement json, Type t, object existing)
        {
            switch (json.ValueKind)
            {
                case JsonValueKind.String:
                    // Infinity and NaN are written as text, since JSON numbers cannot hold them.
                    if (t == typeof(float) || t == typeof(double))
                        return Convert.ChangeType(double.Parse(json.GetString(), CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                    return t == typeof(string) ? json.GetString() : existing;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? json.GetBoolean() : existing;
                case JsonValueKind.Number:
                    if (t == typeof(float))
                        return (float)json.GetDouble();
                    if (t == typeof(double))
                        return json.GetDouble();
                    if (t == typeof(ulong) && json.TryGetUInt64(out ulong big))
                        return big;
                    if (!(t.IsPrimitive || t.IsEnum) || t == typeof(bool))
                        return existing;
                    long whole = json.TryGetInt64(out long l) ? l : (long)json.GetDouble();
                    if (t.IsEnum)
                        return Enum.ToObject(t, whole);
                    return t == typeof(char) ? (char)whole : Convert.ChangeType(whole, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    Type element = ElementType(t);
                    if (element == null)
                        return existing;
                    var items = new List<object>();
                    foreach (JsonElement item in json.EnumerateArray())
                        items.Add(ReadValue(item, element, element.IsValueType ? New(element) : null));
                    IList list = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (t.IsArray)
                            list[i] = items[i];
                        else
                            list.Add(items[i]);
                    }
                    return list;
                case JsonValueKind.Object:
                    if (t == typeof(Rect))
                    {
                        var rect = (Rect)existing;
                        return new Rect(Number(json, "x", rect.x), Number(json, "y", rect.y), Number(json, "width", rect.width), Number(json, "height", rect.height));
                    }
                    if (t.IsPrimitive || t.IsEnum || t == typeof(string) || ElementType(t) != null)
                        return existing;
                    object obj = existing ?? New(t);
                    ReadObject(json, obj);
                    return obj;
                default:
                    return existing;
            }
        }

        static float Number(JsonElement json, string name, float fallback)
        {
            return json.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? (float)value.GetDouble() : fallback;
        }
    }
}
