/*
 * Encrypts text with AES under a key taken from the SHA-256 hash of the key string. The output is
 * Base64 of a random IV followed by the ciphertext. Decryption splits the IV off the front and
 * rebuilds the same key through DeriveKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorlevex.Ixrivo.Framework.Util
{
    /// <summary>
    /// Симметричное шифрование текста (AES): ключ выводится из строки ключа, вектор инициализации
    /// пишется перед шифротекстом, результат — строка Base64.
    /// </summary>
    public static class Cryptography
    {
        /// <summary>
        /// Зашифровать текст.
        /// </summary>
        public static string EncryptToString(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                // A new random IV is made for each call, so the same text and key give a different
                // result each time.
                aes.GenerateIV();

                using (var ms = new MemoryStream())
                {
                    // The IV goes into the stream before the CryptoStream wraps it, so it stays in
                    // clear as a prefix.
                    ms.Write(aes.IV, 0, aes.IV.Length);

                    // Disposing the CryptoStream writes the final padded block; reading ms earlier
                    // would lose it.
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text);
                        cs.Write(bytes, 0, bytes.Length);
                    }

                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Расшифровать текст, зашифрованный <see cref="EncryptToString"/>. Неверные данные вызывают исключение.
        /// </summary>
        public static string DecryptToString(string text, string key)
        {
            var data = Convert.FromBase64String(text.Trim());

            using (var aes = Aes.Create())
            {
                // A 128-bit block gives a 16-byte IV.
                var iv = new byte[aes.BlockSize / 8];

                // At least one byte must follow the IV, so 16 bytes of data are rejected.
                if (data.Length <= iv.Length)
                    throw new CryptographicException("Зашифрованные данные слишком коротки");

                Array.Copy(data, iv, iv.Length);
                aes.Key = DeriveKey(key);
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static byte[] DeriveKey(string key)
        {
            // A null key is hashed as an empty string. The 32-byte hash selects AES-256.
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
        }
    }
}
