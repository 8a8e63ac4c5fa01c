/*
 * Checks ToEncrypt and ToDecrypt, with and without a key, and ToAttachURL.
 */
using Xunit;

namespace ApplicationUninstallModule.Tests
{
	public class StringExtensionsTests
	{
		[Fact]
		public void EncryptedTextDecryptsWithItsKey()
		{
			Assert.NotEqual("uninstall me", "uninstall me".ToEncrypt());
			Assert.Equal("uninstall me", "uninstall me".ToEncrypt().ToDecrypt());
			Assert.Equal("uninstall me", "uninstall me".ToEncrypt("agent key").ToDecrypt("agent key"));
		}

		[Fact]
		public void DecryptReturnsItsInputForAnotherKeyOrPlainText()
		{
			var encrypted = "uninstall me".ToEncrypt("agent key");
			// Without the key that made it, ToDecrypt hands back its input instead of throwing, as
			// it does for plain text.
			Assert.Equal(encrypted, encrypted.ToDecrypt());
			Assert.Equal("uninstall me", "uninstall me".ToDecrypt());
		}

		[Fact]
		public void AttachURLJoinsWithOneSlash()
		{
			Assert.Equal("http://server/api/settings", "/api/settings".ToAttachURL("http://server/"));
			// An empty path leaves the base as it is.
			Assert.Equal("http://server/", "".ToAttachURL("http://server/"));
		}
	}
}
