// Stand-in for Unity: UnityEngine.JsonUtility, reading public fields (and [SerializeField]
// private ones) through Newtonsoft.Json; properties are ignored, keys absent from the JSON leave defaults,
// and a number with a fraction fills an int field with its whole part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            Converters = { new WholePartConverter() },
        };

        /// <summary>
        /// Every target type is read through Newtonsoft here, unlike Unity, which throws for a
        /// top-level array or primitive type.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }

        private class WholePartConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(int);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return (int)Math.Truncate(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        private class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // A public field marked [NonSerialized] is filled here too, unlike Unity,
                    // which skips it.
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                // Setting this makes readonly fields get filled too, unlike Unity, which leaves
                // them alone.
                property.Writable = true;
                return property;
            }
        }
    }
}
