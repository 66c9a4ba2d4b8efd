// Stand-in for Origin.Cryptography.AESSymmetricProvider of the maker's Origin library, which is not served.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
    /// <summary>
    /// AES with the provider's own key. The Base64 text holds a random IV followed by the cipher text.
    /// </summary>
    public class AESSymmetricProvider
    {
        private static readonly byte[] key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Origin.Cryptography.AESSymmetricProvider"));

        public string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(data);
            }
        }

        public string Decrypt(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
