/*
 * Message for the agent's service; StringEnumConverter writes MessageType by name, "UnProtect",
 * not 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TelriLix.Agent.Library.Communication.Enums;

namespace TelriLix.Agent.Library.Communication.ModelDTO
{
	public class CommunicationObject
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public MessageTypesEnum MessageType { get; set; }
	}
}
