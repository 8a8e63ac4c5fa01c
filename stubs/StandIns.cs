// Stand-ins for two other programs that can't be had here, so that the module can be tried and tested:
// the agent management server (HTTP) and the agent's service (the named pipe AgentServicePipe).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

public static class StandIns
{
	public static void Main(string[] args)
	{
		if (args[0] == "service")
		{
			while (true)
			{
				Console.WriteLine(ReceiveServiceMessage());
			}
		}
		StartServer(args[1], args[2], bool.Parse(args[3]), args[4]);
		Thread.Sleep(Timeout.Infinite);
	}

	// Waits for one message on AgentServicePipe
	public static string ReceiveServiceMessage()
	{
		using (var pipe = new NamedPipeServerStream("AgentServicePipe", PipeDirection.In))
		{
			pipe.WaitForConnection();
			return new StreamReader(pipe).ReadToEnd();
		}
	}

	// Answers agentsettings/<guid> and agentsettings/<guid>/uninstallpassword for this agent; any other: not found
	public static HttpListener StartServer(string address, string guid, bool requirePassword, string password)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add(address);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					// The listener was closed
					return;
				}
				var path = context.Request.Url.AbsolutePath;
				var json = new JavaScriptSerializer();
				string answer = null;
				if (path == "/agentsettings/" + guid)
				{
					answer = json.Serialize(new { RequirePassword = requirePassword });
				}
				else if (path == "/agentsettings/" + guid + "/uninstallpassword")
				{
					var sent = json.Deserialize<Dictionary<string, object>>(new StreamReader(context.Request.InputStream).ReadToEnd());
					answer = json.Serialize(Equals(sent["UninstallPassword"], password));
				}
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.Close(Encoding.UTF8.GetBytes(answer ?? ""), false);
			}
		}) { IsBackground = true }.Start();
		return listener;
	}
}
