// Stand-in for Unity's JsonUtility: public/[SerializeField] fields of [Serializable] types, lists, arrays, enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream))
            {
                WriteObject(w, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            object obj = New(typeof(T));
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(doc.RootElement, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
        }

        // Classes whose only constructors take parameters are made without one, as Unity's serializer does.
        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Supported(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static Type ElementOf(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            Type e = ElementOf(t);
            if (e != null) return ElementOf(e) == null && Supported(e);
            // Unity writes fields referring to UnityEngine.Object as instance IDs; this stub
            // leaves them out.
            return !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            Type e = ElementOf(t);
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double)) w.WriteNumberValue(Finite(Convert.ToDouble(v), t == typeof(float)));
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
            else if (e != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t));
        }

        static double Finite(double d, bool single)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) return 0;
            return single ? double.Parse(((float)d).ToString("R", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture) : d;
        }

        static void Fill(JsonElement json, object target)
        {
            if (json.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!json.TryGetProperty(f.Name, out JsonElement p)) continue;
                try { f.SetValue(target, Read(p, f.FieldType, f.GetValue(target))); }
                catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is OverflowException || ex is ArgumentException) { }
            }
        }

        static object Read(JsonElement p, Type t, object existing)
        {
            Type e = ElementOf(t);
            if (t == typeof(string)) return p.ValueKind == JsonValueKind.String ? p.GetString() : existing;
            if (t == typeof(bool)) return p.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, p.GetInt64());
            if (t.IsPrimitive) return p.TryGetInt64(out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType(p.GetDouble(), t);
            if (e != null)
            {
                var items = new List<object>();
                foreach (JsonElement item in p.EnumerateArray()) items.Add(Read(item, e, null));
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray) list[i] = items[i];
                    else list.Add(items[i]);
                }
                return list;
            }
            object obj = existing ?? New(t);
            Fill(p, obj);
            return obj;
        }
    }
}
