using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Core.Common
{
    public static class ObjectPropertyExtensions
    {
        /// <summary>
        /// Text of the named property of a posted object (System.Text.Json element, Newtonsoft object or
        /// plain object), the name compared without case; null when the object has no such property.
        /// </summary>
        public static string GetPropertyValueCI(this object obj, string propertyName)
        {
            switch (obj)
            {
                case null:
                    return null;
                case JsonElement element when element.ValueKind == JsonValueKind.Object:
                    foreach (JsonProperty property in element.EnumerateObject())
                        if (string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                            return property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString()
                                : property.Value.ValueKind == JsonValueKind.Null ? null : property.Value.GetRawText();
                    return null;
                case JObject jObject:
                    return jObject.GetValue(propertyName, StringComparison.OrdinalIgnoreCase)?.ToString();
                default:
                    PropertyInfo info = obj.GetType().GetProperties()
                        .FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
                    return info?.GetValue(obj)?.ToString();
            }
        }
    }
}
