// Stand-in for Unity's UnityEngine.JsonUtility: the fields Unity serializes (public and [SerializeField]),
// read and written through Newtonsoft.Json, then filled as Unity fills a new object.
using System;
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
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectNameConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        // this makes the object, reads its fields from json and fills the rest, as Unity does.
        public static object FromJson(string json, Type type)
        {
            object result = Activator.CreateInstance(type, true);
            JsonConvert.PopulateObject(json, result, Settings);
            Serializer.Fill(result);
            return result;
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        // this makes the serializer see exactly the fields Unity serializes, and no properties.
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serializer.Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        // this writes an Object reference as its name, and reads a name as a Sprite of that name.
        class ObjectNameConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                bool named = token.Type == JTokenType.String && objectType.IsAssignableFrom(typeof(Sprite));
                return named ? new Sprite { name = (string)token } : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }
    }
}
