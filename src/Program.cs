/*
 * Shows PasswordPrompt and exits with 0 only if it closed with DialogResult.Yes, else with 1.
 */
using System;
using System.Windows.Forms;

namespace ApplicationUninstallModule
{
	internal static class Program
	{
		[STAThread]
		private static int Main()
		{
			var prompt = new PasswordPrompt();
			Application.Run(prompt);
			return prompt.DialogResult == DialogResult.Yes ? 0 : 1;
		}
	}
}
