// Stand-in for Unity's serializer rules (which fields are serialized), Instantiate's deep copy with
// references inside the copied tree remapped, and JsonUtility (handed on to Newtonsoft.Json with a
// contract resolver that follows Unity's rules). Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    internal static class SerializationRules
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not readonly, not [NonSerialized], of serializable types, base classes included.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    fields.Add(f);
                }
            FieldInfo[] result = fields.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsInterface || type.IsAbstract) return false;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            return IsSerializableClass(type);
        }

        private static bool IsSerializableElement(Type type) =>
            !(type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) && IsSerializableType(type);

        internal static bool IsSerializableClass(Type type) =>
            type.GetCustomAttribute<SerializableAttribute>(false) != null || (type.IsValueType && type.Namespace == "UnityEngine");

        internal static object NewInstance(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    internal static class Cloner
    {
        /// <summary>
        /// The worldPositionStays argument is ignored here. A clone placed under a parent keeps the
        /// original's local position, rotation and scale, as Unity does only when
        /// worldPositionStays is false; with true, Unity keeps the world pose instead.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneTree(go, parent);
                case Component c:
                    GameObject clone = CloneTree(c.gameObject, parent, out Dictionary<object, object> map);
                    return (Object)map[c];
                case ScriptableObject so:
                    return CloneScriptableObject(so);
                default:
                    Object copy = (Object)SerializationRules.NewInstance(original.GetType());
                    copy.name = original.name + "(Clone)";
                    CopyFields(original, copy, new Dictionary<object, object>(), false);
                    return copy;
            }
        }

        internal static ScriptableObject CloneScriptableObject(ScriptableObject so)
        {
            ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            copy.name = so.name + "(Clone)";
            CopyFields(so, copy, new Dictionary<object, object>(), false);
            Engine.OnScriptableObjectCreated(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent) => CloneTree(original, parent, out _);

        private static GameObject CloneTree(GameObject original, Transform parent, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(original, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Transform src) CopyTransform(src, (Transform)pair.Value);
                else if (pair.Key is Component c) CopyFields(c, pair.Value, map, true);
            }
            if (parent != null) parent.AttachClonedChild(root.transform);
            else Engine.RegisterRoot(root);
            Engine.OnTreeInstantiated(root);
            return root;
        }

        private static GameObject CloneObjects(GameObject original, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(original.name, true)
            {
                m_ActiveSelf = original.m_ActiveSelf,
                layer = original.layer,
                tag = original.tag
            };
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                clone.AttachClonedComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.m_Children)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                clone.transform.AttachClonedChild(childClone.transform);
            }
            return clone;
        }

        private static void CopyTransform(Transform src, Transform dst)
        {
            dst.localPosition = src.localPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
            if (src is RectTransform s && dst is RectTransform d)
            {
                d.anchorMin = s.anchorMin;
                d.anchorMax = s.anchorMax;
                d.pivot = s.pivot;
                d.sizeDelta = s.sizeDelta;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool remap)
        {
            foreach (FieldInfo f in SerializationRules.SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, remap));
            if (src is IClonedByEngine cloned) cloned.CopyTo(dst, o => Remap(o, map));
        }

        internal static object Remap(object value, Dictionary<object, object> map) =>
            value != null && map.TryGetValue(value, out object mapped) ? mapped : value;

        private static object CopyValue(object value, Type declared, Dictionary<object, object> map, bool remap)
        {
            if (value == null)
            {
                if (declared == typeof(string)) return "";
                if (typeof(Object).IsAssignableFrom(declared)) return null;
                return declared.IsArray || declared.IsGenericType || SerializationRules.IsSerializableClass(declared)
                    ? SerializationRules.NewInstance(declared) : null;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
            if (value is Object obj) return remap ? Remap(obj, map) : obj;
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map, remap), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, element, map, remap));
                return copy;
            }
            if (type.IsValueType && SerializationRules.SerializedFields(type).Length == 0) return value;
            object instance = SerializationRules.NewInstance(type);
            CopyFields(value, instance, map, remap);
            return instance;
        }
    }

    /// <summary>Engine types whose serialized state is not in plain fields (UnityEvent's persistent calls, ...).</summary>
    internal interface IClonedByEngine
    {
        void CopyTo(object target, Func<object, object> remap);
    }
}

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializationRules.SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.ShouldSerialize = null;
                FieldInfo field = (FieldInfo)member;
                Type type = field.FieldType;
                if (type == typeof(string) || (!type.IsValueType && !typeof(Object).IsAssignableFrom(type)))
                    property.ValueProvider = new DefaultingValueProvider(field);
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.OverrideCreator = null;
                    contract.CreatorParameters.Clear();
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                else if (!objectType.IsValueType)
                {
                    ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    contract.OverrideCreator = null;
                    contract.CreatorParameters.Clear();
                    contract.DefaultCreator = () => ctor.Invoke(null);
                }
                return contract;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsEnum) return CreatePrimitiveContract(objectType);
                return base.CreateContract(objectType);
            }
        }

        /// <summary>Writes "" for null strings and a default instance for null serializable classes and lists, as Unity does.</summary>
        private sealed class DefaultingValueProvider : IValueProvider
        {
            private readonly FieldInfo m_Field;
            public DefaultingValueProvider(FieldInfo field) { m_Field = field; }
            public void SetValue(object target, object value) => m_Field.SetValue(target, value);
            public object GetValue(object target) => m_Field.GetValue(target) ?? SerializationRules.NewInstance(m_Field.FieldType);
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            Converters = { new EnumAsNumberConverter() },
            MaxDepth = 64
        };

        private sealed class EnumAsNumberConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(Convert.ToInt64(value));

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                Type enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
                if (reader.TokenType == JsonToken.Null) return Activator.CreateInstance(enumType);
                if (reader.TokenType == JsonToken.String) return Enum.Parse(enumType, (string)reader.Value, true);
                return Enum.ToObject(enumType, Convert.ToInt64(reader.Value));
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            // Newtonsoft.Json writes a top-level array, list or primitive as a JSON array or
            // value. Unity's JsonUtility supports only a serializable class or struct as the
            // top-level object.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // Malformed JSON raises Newtonsoft.Json's own reader exception here, where Unity's
            // JsonUtility throws an ArgumentException.
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
