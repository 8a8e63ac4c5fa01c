/*
 * AgentSettingGuid and ServerUrl are read once from appSettings; a missing key leaves null.
 */
using System.Configuration;

namespace TelriLix.Agent.Library.SystemFunction
{
	public static class Statics
	{
		public static readonly string AgentSettingGuid = ConfigurationManager.AppSettings["AgentSettingGuid"];
		public static readonly string ServerUrl = ConfigurationManager.AppSettings["ServerUrl"];
	}
}
