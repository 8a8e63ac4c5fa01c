/*
 * GetSettingByGuid reads agentsettings/<guid> into AgentSettings and marks it valid.
 * ValidateUninstallPassword posts the settings as JSON and reads a JSON bool back.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TelriLix.Agent.Library.Communication.ModelDTO;
using TelriLix.Agent.Library.SystemFunction;

namespace TelriLix.Agent.Library.Communication.Helpers
{
	// Asks the agent management server at Statics.ServerUrl; a failure is logged and answered as invalid
	public class RequestHelper
	{
		public async Task<AgentSettings> GetSettingByGuid(string guid, CancellationTokenSource cancellation)
		{
			try
			{
				// Relative paths resolve against BaseAddress by URI rules, so a ServerUrl without
				// a trailing slash loses its last path segment.
				using (var client = new WebClient { BaseAddress = Statics.ServerUrl })
				{
					// A reply of null makes settings null, and the next line then throws into the
					// catch. A 404 or a reply without RequirePassword ends up there too.
					var settings = Singleton<JsonHelper>.Instance.DeserializeObject<AgentSettings>(await client.DownloadStringTaskAsync("agentsettings/" + guid));
					settings.IsValid = true;
					return settings;
				}
			}
			catch (Exception ex)
			{
				Logger.Write("GetSettingByGuid failed: " + ex.Message);
				// IsValid and RequirePassword stay false here.
				return new AgentSettings();
			}
		}

		// Item1 says whether the password is this agent's uninstall password
		public async Task<Tuple<bool, string>> ValidateUninstallPassword(AgentSettings settings)
		{
			try
			{
				using (var client = new WebClient { BaseAddress = Statics.ServerUrl })
				{
					client.Headers[HttpRequestHeader.ContentType] = "application/json";
					var answer = await client.UploadStringTaskAsync("agentsettings/" + Statics.AgentSettingGuid + "/uninstallpassword", Singleton<JsonHelper>.Instance.SerializeObject(settings, false));
					// Item2 is the raw reply, such as "true". A reply that is not a bool throws,
					// and Item2 then becomes the exception text.
					return Tuple.Create(Singleton<JsonHelper>.Instance.DeserializeObject<bool>(answer), answer);
				}
			}
			catch (Exception ex)
			{
				Logger.Write("ValidateUninstallPassword failed: " + ex.Message);
				return Tuple.Create(false, ex.Message);
			}
		}
	}
}
