/*
 * Opens the Cyledex Toolkit key under HKEY_LOCAL_MACHINE and names the values stored there.
 */
using Microsoft.Win32;

namespace Cyledex.Utilities
{
    internal class RegistryHelper
    {
        internal static RegistryKey GetCyledexToolkitRegistryKey(bool writable)
        {
            // The 32-bit view makes a 64-bit process read the same key as a 32-bit one; OpenSubKey
            // returns null when the key is absent.
            RegistryKey localMachine =
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            return localMachine.OpenSubKey(@"SOFTWARE\Cyledex\Toolkit", writable);
        }

        internal class CyledexToolkitKeyValueNames
        {
            public const string ProductCode = "ProductCode";
            public const string InstallDir = "InstallDir";
            public const string InstallDate = "InstallDate";
            public const string License = "License";
            public const string ExampleBrowserBinFolder = "ExampleBrowserBinFolder";
            public const string ExampleBrowserSrcFolder = "ExampleBrowserSrcFolder";
            public const string DocumentationUrl = "DocumentationUrl";

        }
    }
}
