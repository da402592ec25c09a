using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Crypt
{
	/// <summary>
	/// AES-256 in CBC mode with PKCS7 padding. The IV is random for each message and is sent in
	/// front of the cipher text. One key is shared with the server, the other never leaves the
	/// device.
	/// </summary>
	public class AES
	{
		private static readonly byte[] serverKey = deriveKey("blockQuest/server/traffic");
		private static readonly byte[] localKey = deriveKey("blockQuest/device/storage");

		private static byte[] deriveKey(string seed)
		{
			using (SHA256 sha = SHA256.Create()) {
				return sha.ComputeHash(Encoding.UTF8.GetBytes(seed));
			}
		}

		public byte[] EncryptAES(byte[] src) { return encrypt(src, serverKey); }
		public byte[] DecryptAES(byte[] src) { return decrypt(src, serverKey); }
		public byte[] EncryptAESLocal(byte[] src) { return encrypt(src, localKey); }
		public byte[] DecryptAESLocal(byte[] src) { return decrypt(src, localKey); }

		private byte[] encrypt(byte[] src, byte[] key)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				aes.GenerateIV();
				using (ICryptoTransform enc = aes.CreateEncryptor()) {
					byte[] body = enc.TransformFinalBlock(src, 0, src.Length);
					byte[] ret = new byte[aes.IV.Length + body.Length];
					aes.IV.CopyTo(ret, 0);
					body.CopyTo(ret, aes.IV.Length);
					return ret;
				}
			}
		}

		private byte[] decrypt(byte[] src, byte[] key)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				byte[] iv = new byte[16];
				System.Array.Copy(src, iv, 16);
				aes.IV = iv;
				using (ICryptoTransform dec = aes.CreateDecryptor()) {
					return dec.TransformFinalBlock(src, 16, src.Length - 16);
				}
			}
		}
	}
}
