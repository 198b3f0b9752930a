/*
 * Hashes a string's UTF-8 bytes with SHA-1 and returns the 20-byte digest as 40 lowercase
 * hexadecimal characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace ElsaNor.Utils
{
	public static class CryptographyUtils
	{
        // https://msdn.microsoft.com/en-us/library/system.security.cryptography.sha1(v=vs.110).aspx
        public static string SHA1Hash(string input)
		{
			using (var sha1 = new SHA1Managed())
			{
				var data = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
				var sBuilder = new StringBuilder(data.Length * 2);
				foreach (var t in data)
				{
					// x2 pads each byte to two digits, so 0x0A becomes 0a.
					sBuilder.Append(t.ToString("x2"));
				}

				return sBuilder.ToString();
			}
		}
	}
}
