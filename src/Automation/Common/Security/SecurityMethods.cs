using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Automation.Common.Security
{
    /// <summary>
    /// Symmetric encryption of short texts (AES, key = SHA-256 of the key text, a fresh IV in front
    /// of the cipher text), Base64 out. Any key text works, the empty one included. An empty or
    /// null text stays empty both ways, so an unset password is stored and read back as "".
    /// </summary>
    public class SecurityMethods
    {
        public string EncryptString(string text, string key)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;

            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] result = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Reverses EncryptString with the same key; a wrong key or a text it did not make throws.
        /// </summary>
        public string DecryptString(string encryptedText, string key)
        {
            if (string.IsNullOrEmpty(encryptedText)) return string.Empty;

            byte[] data = Convert.FromBase64String(encryptedText);
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (data.Length < iv.Length) throw new CryptographicException("The text is not an encrypted string.");
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
            return aes;
        }
    }
}
