// Stand-in for the engine's JsonUtility (UnityEngine): the engine's field rules (public or [SerializeField], [Serializable] nested types, arrays, List<T>; no properties), parsed with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reading and writing use one cached field list per type, covering the fields declared on the
    /// type and on each base class up to the engine or core types, base class first. Writing emits
    /// those fields as JSON through Utf8JsonWriter. Reading parses with JsonDocument and sets only
    /// the fields that are present and convert, keeping the old value otherwise.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static partial class JsonUtility
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t.Assembly != typeof(object).Assembly
                     && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    chain.Insert(0, t);
                fs = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                    .ToArray();
                s_Fields[type] = fs;
                return fs;
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElemType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
        static bool Simple(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }
        static bool Custom(Type t)
        {
            return !Simple(t) && !t.IsArray && !IsList(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine" && t.IsValueType)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }
        static bool Supported(Type t)
        {
            if (t.IsArray && t.GetArrayRank() != 1) return false;
            if (t.IsArray || IsList(t)) { var e = ElemType(t); return !e.IsArray && !IsList(e) && (Simple(e) || Custom(e) || typeof(Object).IsAssignableFrom(e)); }
            return Simple(t) || Custom(t) || typeof(Object).IsAssignableFrom(t);
        }

        #region writing
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            if (Simple(obj.GetType()) || obj is IEnumerable) throw new ArgumentException("JsonUtility.ToJson needs an object with fields");
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            if (obj is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        // Unset strings, lists and nested objects are written empty, as the engine does.
        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(t == typeof(char) ? (int)(char)v : v, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); }
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, ElemType(t));
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Create(t));
        }
        #endregion

        #region reading
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// A new instance of any type is built through Create, including MonoBehaviour or
        /// ScriptableObject subclasses, whereas Unity refuses to create those here and throws
        /// ArgumentException.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var obj = Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, objectToOverwrite);
            }
        }

        static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static void ReadObject(JsonElement el, object obj)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (!el.TryGetProperty(f.Name, out var v)) continue;
                if (TryRead(v, f.FieldType, f.GetValue(obj), out var nv)) f.SetValue(obj, nv);
            }
            if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        static bool TryRead(JsonElement v, Type t, object current, out object result)
        {
            result = null;
            try
            {
                if (t == typeof(string))
                {
                    if (v.ValueKind == JsonValueKind.String) { result = v.GetString(); return true; }
                    if (v.ValueKind == JsonValueKind.Null) { result = ""; return true; }
                    return false;
                }
                if (t == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { result = v.GetBoolean(); return true; }
                    if (v.ValueKind == JsonValueKind.Number) { result = v.GetDouble() != 0; return true; }
                    return false;
                }
                if (t.IsEnum || t.IsPrimitive)
                {
                    if (v.ValueKind != JsonValueKind.Number) return false;
                    var under = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    object n = under == typeof(float) || under == typeof(double) ? Convert.ChangeType(v.GetDouble(), under, CultureInfo.InvariantCulture)
                        : v.TryGetInt64(out var l) ? Convert.ChangeType(l, under, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(Math.Round(v.GetDouble()), under, CultureInfo.InvariantCulture);
                    result = t.IsEnum ? Enum.ToObject(t, n) : n;
                    return true;
                }
                if (typeof(Object).IsAssignableFrom(t)) return false;
                if (t.IsArray || IsList(t))
                {
                    if (v.ValueKind != JsonValueKind.Array) return false;
                    var et = ElemType(t);
                    var items = new List<object>();
                    foreach (var e in v.EnumerateArray())
                        items.Add(TryRead(e, et, null, out var ev) ? ev : (et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : Custom(et) ? Create(et) : null));
                    if (t.IsArray)
                    {
                        var a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        result = a;
                    }
                    else
                    {
                        var l = (IList)Activator.CreateInstance(t);
                        foreach (var it in items) l.Add(it);
                        result = l;
                    }
                    return true;
                }
                if (v.ValueKind != JsonValueKind.Object) return false;
                var obj = current ?? Create(t);
                ReadObject(v, obj);
                result = obj;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException || e is InvalidOperationException)
            {
                return false;
            }
        }
        #endregion
    }
}
