/*
 * Each read of loading3 opens the embedded GIF again and builds a new Image.
 */
using System.Drawing;

namespace ApplicationUninstallModule.Properties
{
	internal static class Resources
	{
		internal static Image loading3 => Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("ApplicationUninstallModule.Properties.loading3.gif"));
	}
}
