/*
 * Reads the Release value under the v4 Full setup key in HKLM, using the 32-bit registry view, and
 * turns it into text such as "4.7.2 (461808)". The text is a version label from
 * CheckFor45DotVersion followed by the raw number. Failures come back as text, not as exceptions.
 */
using System;
using Microsoft.Win32;

namespace Cyledex.AX.Framework.Utilities
{
    public static class NetFrameworkHelper
    {
        public static string GetNetFrameworkVersion()
        {
            RegistryKey ndpKey = null;
            int releaseKey = 0;
            string framewrokVersion;

            try
            {
                try
                {   
                    ndpKey = RegistryKey
                                .OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                                    .OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\");

                    if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    {
                        // The cast assumes a DWORD value. Any other type throws
                        // InvalidCastException, which the outer catch turns into an "Exception:
                        // ..." string.
                        releaseKey = (int)ndpKey.GetValue("Release");
                        framewrokVersion = string.Format("{0} ({1})", CheckFor45DotVersion(releaseKey), releaseKey);
                    }
                    else
                    {
                        return "No 4.5 or later version detected";
                    }
                }
                finally
                {
                    // Runs after both the normal path and the early return above, so the key is
                    // disposed either way.
                    ndpKey?.Dispose();
                }
            }
            catch (Exception ex)
            {
                return "Exception: " + ex.Message;
            }

            return framewrokVersion;
        }

        private static string CheckFor45DotVersion(int releaseKey)
        {
            // Thresholds are tested from highest down, so the first match wins. For example,
            // 461900 fails 528040 but passes 461808 and yields "4.7.2". Anything below 378389
            // reaches the unknown message.
            if (releaseKey >= 528040) { return "4.8 or later"; }

            if (releaseKey >= 461808) { return "4.7.2"; }

            if (releaseKey >= 461308) { return "4.7.1"; }

            if (releaseKey >= 460798) { return "4.7"; }

            if (releaseKey >= 394802) { return "4.6.2"; }

            if (releaseKey >= 394254) { return "4.6.1"; }

            if (releaseKey >= 393295) { return "4.6"; }

            if (releaseKey >= 379893) { return "4.5.2"; }

            if (releaseKey >= 378675) { return "4.5.1"; }

            if (releaseKey >= 378389) { return "4.5"; }

            return string.Format("Unknown .Net framework version {0}", releaseKey);
        }
    }
}
