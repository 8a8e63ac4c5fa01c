/*
 * Wraps Newtonsoft's JsonConvert; it is used as Singleton<JsonHelper> to write and read the
 * server's JSON.
 */
using Newtonsoft.Json;

namespace TelriLix.Agent.Library.Communication.Helpers
{
	public class JsonHelper
	{
		public string SerializeObject(object value, bool indented)
		{
			return JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None);
		}

		public T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
