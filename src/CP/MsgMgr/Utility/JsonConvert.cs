/*
 * Serializes an object to JSON by its runtime type, public fields included; a null input falls
 * back to typeof(object).
 */
using System.Text.Json;

namespace CP.MsgMgr.Utility
{
    public static class JsonConvert
    {
        /// <summary>
        /// 对象转json
        /// </summary>
        public static string C2J(object o)
        {
            return JsonSerializer.Serialize(o, o?.GetType() ?? typeof(object), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
