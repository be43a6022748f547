/*
 * Opens a URL in the current user's default web browser, found through the registry, and falls
 * back to Internet Explorer. Any failure on either attempt is swallowed, so OpenUrl never reports
 * whether a browser started.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Cyledex.Utilities
{
    [Obfuscation(Exclude = true)]
    internal class BrowserHelper
    {
        public static void OpenUrl(string url)
        {
            try
            {
                Process.Start(GetDefaultBrowserFileName(), url);
            }
            catch(Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", url);
                }
                catch(Exception) { }
            }
        }

        private static string GetDefaultBrowserFileName()
        {
            // Reads the ProgId the user chose for http links, then the default value of that
            // ProgId's shell open command under HKEY_CLASSES_ROOT.
            string progId = (string)Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice").
                GetValue("ProgId");

            string cmdKeyPath = string.Format(@"{0}\shell\open\command", progId);
            RegistryKey cmdKey = Registry.ClassesRoot.OpenSubKey(cmdKeyPath);
            if (cmdKey == null)
            {
                throw new Exception(String.Format("Sub key '{0}' doesn't exist.", cmdKeyPath));
            }

            string executableCommandText = (string)cmdKey.GetValue(null);
            string executablePath = ExtractExecutablePathFromCommandText(executableCommandText);
            if (String.IsNullOrEmpty(executablePath))
            {
                throw new Exception(
                    String.Format("Executable command text '{0}' is invalid.", executableCommandText));
            }
            return executablePath;
        }

        private static string ExtractExecutablePathFromCommandText(string commandText)
        {
            // Takes the text between a leading quote and the quote after a path ending in .exe;
            // for "C:\Apps\b.exe" -url "%1" the PATH group is C:\Apps\b.exe, while an unquoted
            // command yields null and leads to the exception in the caller.
            Regex rx = new Regex("^[\"](?<PATH>.*[.]exe)[\"]");
            Match match = rx.Match(commandText);
            if (!match.Success)
            {
                return null;
            }
            return match.Groups["PATH"].Value;
        }
    }
}
