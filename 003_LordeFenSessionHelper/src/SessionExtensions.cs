/*
 * Stores any object in ASP.NET Core session as Newtonsoft JSON text and reads it back. A missing
 * key yields default(T) without any attempt to deserialize.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace LordeFen.SessionHelper
{
    public static class SessionExtensions
    {
        public static void SetObject(this ISession session, string key, object value)
        {
            session.SetString(key, JsonConvert.SerializeObject(value));
        }

        public static T GetObject<T>(this ISession session, string key)
        {
            var value = session.GetString(key);
            return value == null ? default(T) :
            JsonConvert.DeserializeObject<T>(value);
        }
    
    }

    
}
