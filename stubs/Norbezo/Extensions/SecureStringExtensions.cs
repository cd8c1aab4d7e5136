// Stand-in for the maker's UI library (Norbezo): SecureString helpers. Written from the launcher's calls only.
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norbezo.Extensions
{
    /// <summary>
    /// Conversions and checks for <see cref="SecureString"/>.
    /// </summary>
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Copies the characters of a string into a read-only <see cref="SecureString"/>.
        /// </summary>
        /// <param name="text">The text; null gives an empty SecureString.</param>
        /// <returns>A read-only SecureString.</returns>
        public static SecureString ToSecureString(this string text)
        {
            SecureString secure = new SecureString();
            if (text != null)
            {
                foreach (char c in text)
                {
                    secure.AppendChar(c);
                }
            }
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// Returns the UTF-16 bytes of the characters; the unmanaged copy is zeroed and freed.
        /// </summary>
        /// <param name="secure">The SecureString; null or empty gives an empty array.</param>
        /// <returns>The UTF-16 bytes.</returns>
        public static byte[] ToByteArray(this SecureString secure)
        {
            if (secure == null || secure.Length == 0)
            {
                return new byte[0];
            }
            byte[] bytes = new byte[secure.Length * 2];
            IntPtr unmanaged = IntPtr.Zero;
            try
            {
                unmanaged = Marshal.SecureStringToGlobalAllocUnicode(secure);
                Marshal.Copy(unmanaged, bytes, 0, bytes.Length);
            }
            finally
            {
                if (unmanaged != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(unmanaged);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Whether the SecureString is null or has no characters.
        /// </summary>
        /// <param name="secure">The SecureString.</param>
        /// <returns>True when null or empty.</returns>
        public static bool IsNullOrEmpty(this SecureString secure)
        {
            return secure == null || secure.Length == 0;
        }
    }
}
