using System;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace PelvoNo
{
    class BrowserHelper
    {
        /// <summary>
        /// Any failure finding or starting the default browser falls back to IExplore.exe. If that
        /// also fails, the error is swallowed and nothing opens.
        /// </summary>
        public static void OpenUrl(string url)
        {
			try
			{
				System.Diagnostics.Process.Start(GetDefaultBrowserFileName(), url);

			}
            catch { try { System.Diagnostics.Process.Start("IExplore.exe", url); } catch{} }
        }

        /// <summary>
        /// 1) Finds the name of browser's process from Windows Registry
        /// </summary>
        private static string GetDefaultBrowserFileName()
        {
            // Reads the per-user choice for http links. If the key or its value is absent, the
            // lookups below throw and OpenUrl falls back.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice");
            string browserProgId = (string)registryKey.GetValue("ProgId");

            //2) Find browser executable path
            string subKey = string.Format(@"{0}\shell\open\command", browserProgId);
            // The ProgId names a class under HKEY_CLASSES_ROOT whose default open command starts
            // the browser.
            using (RegistryKey browserPath = Registry.ClassesRoot.OpenSubKey(subKey))
            {
                if (browserPath == null)
                    throw new Exception(string.Format("Sub key '{0}' doesn't exist.", subKey));

                //3) Extract a valid browser executable path and filename
                string browserPathExtracted = (string)browserPath.GetValue(null);
                string exeFileName = ExtractExecutablePathFromCommandText(browserPathExtracted);
                if (string.IsNullOrEmpty(exeFileName))
                    throw new Exception(string.Format("Executable command text '{0}' is invalid.", browserPathExtracted));

                return exeFileName;
            }
        }

        /// <summary>
        /// Extract a valid browser executable path and filename
        /// </summary>
        /// <param name="commandText">command in shell/open/command registry key for a file type</param>
        private static string ExtractExecutablePathFromCommandText(string commandText)
        {
            // Only a quoted path ending in .exe at the start of the command is accepted.
            // "\"C:\b\x.exe\" \"%1\"" yields C:\b\x.exe; an unquoted command gives null.
            Regex regex = new Regex(@"^[""](?<PATH>.*[.]exe)[""]");
            Match match = regex.Match(commandText);
            if (!match.Success)
                return null;

            return match.Groups["PATH"].Value;
        }
    }
}
