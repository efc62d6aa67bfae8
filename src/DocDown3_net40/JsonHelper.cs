/*
 * Turns a JSON array into a typed list through Json.NET's DeserializeObject.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DocDown3_net40
{
    public static class JsonHelper
    {
        public static List<T> DeserializeJsonToList<T>(string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json);
        }
    }
}
