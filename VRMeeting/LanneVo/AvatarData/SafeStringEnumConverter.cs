/*
 * Extends Json.NET's string-to-enum converter so that a failed enum read yields a fixed fallback
 * instead of throwing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LanneVo.AvatarData
{
    // for deserialized into enum
    // if deserialize fail, will return the default value 
    public class SafeStringEnumConverter : StringEnumConverter
    {
        public object DefaultValue { get; }

        public SafeStringEnumConverter(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // Every exception from the base read is swallowed; DefaultValue is returned
                // unchecked, so it must be a value of the target enum type.
                return DefaultValue;
            }
        }
    }
}
