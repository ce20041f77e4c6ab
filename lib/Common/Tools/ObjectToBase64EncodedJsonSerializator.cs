using System;
using System.Text;
using Newtonsoft.Json;

namespace Common.Tools
{
    public static class ObjectToBase64EncodedJsonSerializator
    {
        /// <summary>
        /// Base64 of the object's JSON in UTF-8.
        /// </summary>
        public static string Serialize(object value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }
    }
}
