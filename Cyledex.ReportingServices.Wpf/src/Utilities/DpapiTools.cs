using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Cyledex.Utilities
{
    /// <summary>
    /// Keeps a secret for the current user with the Windows data protection API (DPAPI), as Base64 text.
    /// </summary>
    public static class DpapiTools
    {
        public static string EncryptString(SecureString input)
        {
            var data = Encoding.Unicode.GetBytes(ToInsecureString(input));
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        public static SecureString DecryptString(string encryptedData)
        {
            var data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), null, DataProtectionScope.CurrentUser);
            return ToSecureString(Encoding.Unicode.GetString(data));
        }

        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (char c in input)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }
    }
}
