// Stand-in for the engine's JsonUtility (reading only): public and [SerializeField] fields, nested
// [Serializable] classes, arrays, lists, enums by name or number, vectors, colours, curve keys.
// Object references are left as they are.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // A type derived from UnityEngine.Object is created here like any other, whereas
            // Unity's FromJson refuses such types with an ArgumentException and lets them be
            // filled only through FromJsonOverwrite.
            object obj = typeof(T).IsValueType ? Activator.CreateInstance(typeof(T))
                : typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(typeof(T), true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(T));
            if (string.IsNullOrEmpty(json)) return (T)obj;
            // Malformed JSON surfaces here as System.Text.Json's JsonException, while Unity
            // reports a JSON parse error as an ArgumentException.
            using (var doc = JsonDocument.Parse(json)) Read(doc.RootElement, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using (var doc = JsonDocument.Parse(json)) Read(doc.RootElement, objectToOverwrite);
        }

        static void Read(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            var t = obj.GetType();
            var fields = t.IsValueType && t.Namespace == "UnityEngine"
                ? t.GetFields(BindingFlags.Instance | BindingFlags.Public)
                : new System.Collections.Generic.List<FieldInfo>(Engine.SerializedFields(t, false)).ToArray();
            foreach (var f in fields)
            {
                string name = f.Name;
                if (name.StartsWith("<") && name.EndsWith(">k__BackingField") && !e.TryGetProperty(name, out _))
                    name = name.Substring(1, name.IndexOf('>') - 1);
                if (!e.TryGetProperty(name, out var v)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (Convert(v, f.FieldType, f.GetValue(obj), out var value)) f.SetValue(obj, value);
            }
        }

        static bool Convert(JsonElement v, Type type, object existing, out object value)
        {
            value = null;
            if (v.ValueKind == JsonValueKind.Null) return false;
            if (type == typeof(string)) { value = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(); return true; }
            if (type == typeof(bool)) { value = v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0); return true; }
            if (type.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.String) value = Enum.Parse(type, v.GetString(), true);
                else value = Enum.ToObject(type, v.GetInt64());
                return true;
            }
            if (type.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number) return false;
                value = System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            if (type == typeof(LayerMask))
            {
                if (v.ValueKind == JsonValueKind.Number) value = (LayerMask)v.GetInt32();
                else if (v.TryGetProperty("m_Bits", out var b) || v.TryGetProperty("value", out b)) value = (LayerMask)b.GetInt32();
                else return false;
                return true;
            }
            if (type == typeof(AnimationCurve))
            {
                if (!v.TryGetProperty("m_Curve", out var keys) && !v.TryGetProperty("keys", out keys)) return false;
                var list = new System.Collections.Generic.List<Keyframe>();
                foreach (var k in keys.EnumerateArray())
                    list.Add(new Keyframe(Num(k, "time"), Num(k, "value"), Num(k, "inSlope", "inTangent"), Num(k, "outSlope", "outTangent")));
                value = new AnimationCurve(list.ToArray());
                return true;
            }
            if (type == typeof(Gradient))
            {
                var g = existing as Gradient ?? new Gradient();
                if (v.TryGetProperty("colorKeys", out var ck) && Convert(ck, typeof(GradientColorKey[]), null, out var c)) g.colorKeys = (GradientColorKey[])c;
                if (v.TryGetProperty("alphaKeys", out var ak) && Convert(ak, typeof(GradientAlphaKey[]), null, out var a)) g.alphaKeys = (GradientAlphaKey[])a;
                value = g;
                return true;
            }
            if (type.IsArray)
            {
                if (v.ValueKind != JsonValueKind.Array) return false;
                var et = type.GetElementType();
                var arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (var item in v.EnumerateArray())
                {
                    if (Convert(item, et, null, out var x)) arr.SetValue(x, i);
                    i++;
                }
                value = arr;
                return true;
            }
            if (Engine.IsList(type))
            {
                if (v.ValueKind != JsonValueKind.Array) return false;
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in v.EnumerateArray())
                    list.Add(Convert(item, et, null, out var x) ? x : (et.IsValueType ? Activator.CreateInstance(et) : null));
                value = list;
                return true;
            }
            if (v.ValueKind != JsonValueKind.Object) return false;
            if (type.IsValueType && !type.IsPrimitive)
            {
                object boxed = existing ?? Activator.CreateInstance(type);
                Read(v, boxed);
                value = boxed;
                return true;
            }
            if (Engine.IsSerializableClass(type))
            {
                value = existing ?? Activator.CreateInstance(type, true);
                Read(v, value);
                return true;
            }
            return false;
        }

        static float Num(JsonElement k, string name, string alt = null)
        {
            if (k.TryGetProperty(name, out var x) || (alt != null && k.TryGetProperty(alt, out x)))
                return x.ValueKind == JsonValueKind.Number ? (float)x.GetDouble() : x.ValueKind == JsonValueKind.String ? Special(x.GetString()) : 0f;
            return 0f;
        }

        static float Special(string s) => s == "Infinity" ? float.PositiveInfinity : s == "-Infinity" ? float.NegativeInfinity : float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 0f;
    }
}
