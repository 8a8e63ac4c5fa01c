using System;
using System.IO;
using System.IO.Pipes;
using TelriLix.Agent.Library.SystemFunction;

namespace TelriLix.Agent.Library.Communication.Helpers
{
	public class CommunicationHelper
	{
		// Writes the message to the local named pipe; a failure is logged, as no caller waits for an answer
		public void Send(string message, string pipeName)
		{
			try
			{
				using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
				{
					pipe.Connect(5000);
					using (var writer = new StreamWriter(pipe))
					{
						writer.Write(message);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write("Send failed: " + ex.Message);
			}
		}
	}
}
