/*
 * String helpers: AES encryption and decryption through the shared CryptoHelper with a fixed key
 * when none is given, null-or-empty tests, and joining a file name onto a base URL.
 */
using TelriLix.Agent.Library.Communication;

namespace ApplicationUninstallModule
{
  public static class StringExtensions
  {
    public static string ToEncrypt(this string str, string secretKey = "")
    {
      if (IsNullOrEmpty(secretKey))
        secretKey = "SECRET_KEY_PLACEHOLDER";
      return Singleton<CryptoHelper>.Instance.EncryptStringAES(str, secretKey);
    }

    public static bool IsNullOrEmpty(this string str)
    {
      return string.IsNullOrEmpty(str);
    }

    public static string ToAttachURL(this string file, string toAttachURL)
    {
      // An empty file name returns the base URL untouched, trailing slashes included.
      if (IsNullOrEmpty(file))
        return toAttachURL;
      return toAttachURL.TrimEnd('/') + "/" + file.TrimStart('/').Trim();
    }

    public static string ToDecrypt(this string str, string secretKey = "")
    {
      try
      {
        if (IsNullOrEmpty(secretKey))
          secretKey = "SECRET_KEY_PLACEHOLDER";
        return Singleton<CryptoHelper>.Instance.DecryptStringAES(str, secretKey);
      }
      catch
      {
        // Any failure, such as input that was never encrypted, returns the input unchanged.
        return str;
      }
    }

    public static bool IsNotNullOrEmpty(this string str)
    {
      return !string.IsNullOrEmpty(str);
    }
  }
}
