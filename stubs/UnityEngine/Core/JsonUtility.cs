// Stand-in for the Unity engine (plain): JsonUtility, handed on to Newtonsoft.Json with Unity's
// rules: public and [SerializeField] instance fields of [Serializable] types (and the engine's value
// types), no properties, no dictionaries, no engine object references; enums as numbers. As Unity
// writes them, a null string is written as "", a null list or array as [], and a null object of a
// [Serializable] class as an object with its default values (to a nesting depth of 10).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private static readonly JsonSerializer serializer = JsonSerializer.Create(settings);

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : ToToken(obj, obj.GetType(), 0).ToString(prettyPrint ? Formatting.Indented : Formatting.None);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// No type check here; Unity's FromJson throws an ArgumentException for MonoBehaviour and
        /// ScriptableObject types, which can only be filled through FromJsonOverwrite.
        /// </summary>
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        private static JToken ToToken(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return new JValue((string)value ?? "");
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JArray array = new JArray();
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    array.Add(ToToken(item, element, depth));
                }
                return array;
            }
            if (settings.ContractResolver.ResolveContract(value?.GetType() ?? type) is JsonObjectContract contract && type.IsClass)
            {
                if (value == null)
                {
                    if (depth >= 10 || type.IsAbstract)
                    {
                        return JValue.CreateNull();
                    }
                    value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo constructor
                        ? constructor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                }
                JObject obj = new JObject();
                foreach (JsonProperty property in contract.Properties)
                {
                    obj[property.PropertyName] = ToToken(property.ValueProvider.GetValue(value), property.PropertyType, depth + 1);
                }
                return obj;
            }
            return value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        }

        private sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType)));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            private static bool Serializable(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    return Serializable(type.GetElementType());
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Serializable(type.GetGenericArguments()[0]);
                }
                if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericType)
                {
                    return false;
                }
                return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
            }
        }
    }
}
