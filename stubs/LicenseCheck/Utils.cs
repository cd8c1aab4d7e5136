// Stand-in for the licence library's helpers: written from the launcher's calls only.
// This stand-in always refuses (see LicenseManager): nothing here validates or makes keys.
// Encrypt/DecryptString are a plain reversible file encoding for the launcher's settings.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Bellabex.LicenseCheck
{
    /// <summary>
    /// Text encryption and storage of the launcher's licence key file.
    /// </summary>
    public static class Utils
    {
        private static readonly byte[] Salt =
        {
            0x4C, 0x61, 0x75, 0x6E, 0x63, 0x68, 0x65, 0x72, 0x53, 0x61, 0x6C, 0x74, 0x2D, 0x76, 0x32, 0x21,
        };

        private const int Iterations = 1000;
        private const string KeyFilePassPhrase = "LauncherV2-key-file";
        private const string KeyFolderName = "LicenseCheck";
        private const string KeyFileName = "LauncherV2.key";

        private static string KeyFilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            KeyFolderName,
            KeyFileName);

        /// <summary>
        /// Encrypts <paramref name="plainText"/> (null counts as empty) under
        /// <paramref name="passPhrase"/> and returns it as Base64.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            var plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            using (var aes = CreateAes(passPhrase))
            using (var encryptor = aes.CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>
        /// Decrypts Base64 <paramref name="cipherText"/> made by <see cref="Encrypt"/> under
        /// the same <paramref name="passPhrase"/>.
        /// </summary>
        public static string DecryptString(string cipherText, string passPhrase)
        {
            if (cipherText == null)
            {
                throw new ArgumentNullException(nameof(cipherText));
            }

            var cipher = Convert.FromBase64String(cipherText);
            using (var aes = CreateAes(passPhrase))
            using (var decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        /// <summary>
        /// Stores <paramref name="key"/> and the two limits, encrypted, in the key file.
        /// Returns false when the file cannot be written.
        /// </summary>
        public static bool SaveAndEncryptLauncherV2Key(string key, int programLimit, int categoryLimit)
        {
            // Limits first, so that the key is everything after the second line break.
            var content = string.Join(
                "\n",
                programLimit.ToString(CultureInfo.InvariantCulture),
                categoryLimit.ToString(CultureInfo.InvariantCulture),
                key ?? string.Empty);
            try
            {
                var path = KeyFilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, Encrypt(content, KeyFilePassPhrase), Encoding.ASCII);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// The key stored in the key file, or "" when there is none or it cannot be read.
        /// </summary>
        public static string DecryptAndGetLauncherV2Key()
        {
            try
            {
                var path = KeyFilePath;
                if (!File.Exists(path))
                {
                    return string.Empty;
                }

                var parts = DecryptString(File.ReadAllText(path, Encoding.ASCII).Trim(), KeyFilePassPhrase).Split(new[] { '\n' }, 3);
                return parts.Length == 3 ? parts[2] : string.Empty;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException
                || ex is CryptographicException || ex is FormatException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the key file when present. Returns true when no key file remains.
        /// </summary>
        public static bool CheckAndDeleteLauncherV2Key()
        {
            try
            {
                var path = KeyFilePath;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                return !File.Exists(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
                return false;
            }
        }

        private static Aes CreateAes(string passPhrase)
        {
            if (passPhrase == null)
            {
                throw new ArgumentNullException(nameof(passPhrase));
            }

            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(passPhrase, Salt, Iterations))
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }

            return aes;
        }
    }
}
