/*
 * Appends lines stamped with local time to Agent.log in the application directory; the lock stops
 * writers in this process from interleaving.
 */
using System;
using System.IO;

namespace TelriLix.Agent.Library.SystemFunction
{
	public static class Logger
	{
		private static readonly object fileLock = new object();

		public static void Write(string message)
		{
			lock (fileLock)
			{
				File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Agent.log"), DateTime.Now.ToString("s ") + message + Environment.NewLine);
			}
		}
	}
}
