/*
 * Wraps Newtonsoft JSON calls with shared settings that lowercase the first letter of property
 * names and convert dates to local time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Communication
{
    public class Json
    {
        static Json()
        {
            // The static constructor runs before the first Serialize or Deserialize call and sets
            // process-wide defaults, so later JsonConvert calls elsewhere use them too.
            JsonConvert.DefaultSettings = () => GetSerializerSettings();
        }

        public static string Serialize(Object obj)
            => JsonConvert.SerializeObject(obj);

        public static T Deserialize<T>(string obj)
            => JsonConvert.DeserializeObject<T>(obj);

        public static JsonSerializerSettings GetSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new LowercaseContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
        }
    }

    public class LowercaseContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)) return propertyName;
            // Only the first character changes, so "QValue" becomes "qValue".
            return char.ToLower(propertyName[0]) + propertyName.Substring(1);
        }
    }
}
