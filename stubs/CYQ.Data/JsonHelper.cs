// Stand-in for CYQ.Data (not served by any package registry): JsonHelper.ToEntity, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace CYQ.Data.Tool
{
    public static class JsonHelper
    {
        public static T ToEntity<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
