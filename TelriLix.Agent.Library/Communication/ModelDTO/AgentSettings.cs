/*
 * Agent settings read from and posted to the server.
 */
using Newtonsoft.Json;

namespace TelriLix.Agent.Library.Communication.ModelDTO
{
	public class AgentSettings
	{
		public string UninstallPassword { get; set; }

		/// <summary>
		/// A reply without RequirePassword fails to deserialize, so GetSettingByGuid reports it as
		/// invalid.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public bool RequirePassword { get; set; }

		[JsonIgnore]
		public bool IsValid { get; set; }
	}
}
