using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// Protects values kept in the registry for the current user, as Base64 text.
    /// </summary>
    public static class DataProtection
    {
        public static string EncodeString(string value)
        {
            var protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(protectedBytes);
        }

        /// <summary>
        /// A value that can't be decoded throws when throwOnError is set, else gives "".
        /// </summary>
        public static string DecodeString(string value, bool throwOnError)
        {
            try
            {
                var bytes = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception) when (!throwOnError)
            {
                return string.Empty;
            }
        }
    }
}
