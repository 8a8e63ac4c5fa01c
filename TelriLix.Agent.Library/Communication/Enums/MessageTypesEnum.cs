/*
 * Kinds of message a CommunicationObject carries; UnProtect is the only one.
 */
namespace TelriLix.Agent.Library.Communication.Enums
{
	public enum MessageTypesEnum
	{
		UnProtect
	}
}
