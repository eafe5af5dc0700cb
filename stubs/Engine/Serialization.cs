// Engine stand-in: the engine's serialization rules (which fields), used by Instantiate and JsonUtility (on Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable SYSLIB0050 // the engine's own rules use the [Serializable] and [NonSerialized] marks

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a type the engine
    /// serializes (primitives, enums, strings, Objects, [Serializable] classes and structs, and lists/arrays of these),
    /// base class fields first. Instantiate also copies every field of the engine's own classes (not [NonSerialized]).
    /// </summary>
    internal static class Serial
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly Dictionary<(Type, bool), FieldInfo[]> fields = new Dictionary<(Type, bool), FieldInfo[]>();

        private static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object)
            || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        internal static FieldInfo[] Fields(Type type, bool forCopy = false)
        {
            lock (fields)
            {
                if (fields.TryGetValue((type, forCopy), out FieldInfo[] found)) return found;
                var chain = new List<Type>();
                for (Type t = type; !IsBase(t); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (f.IsNotSerialized) continue;
                        if ((forCopy && t.Assembly == engine) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType))) list.Add(f);
                    }
                }
                return fields[(type, forCopy)] = list.ToArray();
            }
        }

        private static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        private static bool CanSerialize(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && CanSerialize(e);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsComposite(t);
        }

        private static bool IsComposite(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum
            && t.Assembly != typeof(object).Assembly && !t.ContainsGenericParameters && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);

        /// <summary>A new instance: by its parameterless constructor if it has one, else without any constructor.</summary>
        internal static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Null serialized lists, arrays and [Serializable] class fields become empty instances, as the engine makes them.</summary>
        internal static void Fill(object obj, Type type, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(type))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Create(ft);
                    f.SetValue(obj, v);
                }
                if (ElementType(ft) == null) Fill(v, ft, depth + 1);
            }
        }

        /// <summary>Instantiate's copy of one component's fields; references to copied objects point at the copies.</summary>
        internal static void Copy(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(type, true)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType || depth > 10) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in list) n.Add(CopyValue(x, map, depth + 1));
                return n;
            }
            if (!IsComposite(t) && (t.Assembly != engine || v is IEnumerable)) return v;
            object made = Create(t);
            Copy(v, made, t, map, depth + 1);
            return made;
        }

        internal static JToken Write(object v, Type t, int depth)
        {
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t.IsPrimitive) return new JValue(v);
            Type e = ElementType(t);
            if (e != null)
            {
                var array = new JArray();
                if (v != null) foreach (object x in (IEnumerable)v) array.Add(Write(x, e, depth + 1));
                return array;
            }
            var json = new JObject();
            if (depth > 10) return json;
            v = v ?? Create(t);
            foreach (FieldInfo f in Fields(t))
            {
                // Fields that reference engine Objects are left out of the JSON altogether, unlike
                // Unity's JsonUtility, which writes such a reference as the object's instance ID.
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) json[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
            }
            return json;
        }

        internal static void Read(JObject json, object target, Type type)
        {
            foreach (FieldInfo f in Fields(type))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && json.TryGetValue(f.Name, out JToken token)) f.SetValue(target, ReadValue(token, f.FieldType, f.GetValue(target)));
            }
        }

        private static object ReadValue(JToken token, Type t, object existing)
        {
            if (token.Type == JTokenType.Null) return existing;
            if (t == typeof(string)) return token is JValue jv ? Convert.ToString(jv.Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
            if (t.IsEnum) return Enum.ToObject(t, token.Value<long>());
            if (t.IsPrimitive) return token.ToObject(t);
            Type e = ElementType(t);
            if (e != null)
            {
                JArray items = token as JArray ?? new JArray();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object x = ReadValue(items[i], e, null);
                    if (t.IsArray) list[i] = x;
                    else list.Add(x);
                }
                return list;
            }
            object made = existing ?? Create(t);
            if (token is JObject obj) Read(obj, made, t);
            return made;
        }
    }

    /// <summary>JSON by the engine's rules: serialized fields only, by their declared types, enums as numbers.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                // A top-level array or list is written here as a bare JSON array, unlike Unity's
                // JsonUtility, which does not serialize a top-level array and gives "{}" for it.
                Serial.Write(obj, obj.GetType(), 0).WriteTo(writer);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Any type is made here, including MonoBehaviour and ScriptableObject types, unlike
            // Unity's JsonUtility.FromJson, which throws an ArgumentException for engine Object
            // types and needs FromJsonOverwrite for them.
            object obj = Serial.Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
            Type type = objectToOverwrite.GetType();
            Serial.Read(JObject.Load(reader), objectToOverwrite, type);
            Serial.Fill(objectToOverwrite, type, 0);
        }
    }
}
