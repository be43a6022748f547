using System;
using Microsoft.Win32;
using System.Reflection;
using System.Linq;

namespace Cyledex.Toolkit.Licensing.Toolkit
{
    internal static class UtilityMethods
    {
        public static string GetInstallDirPath()
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Identifiers.IDS_SOFTWARE_CYLEDEX_BRAROLIO_WORD, RegistryKeyPermissionCheck.ReadSubTree);
            if (regKey == null)
                return null;

            if (regKey.GetValue(Identifiers.IDS_INSTALLDIR) == null)
                return null;

            return (string)regKey.GetValue(Identifiers.IDS_INSTALLDIR);
        }

        /// <summary>
        /// Gets the product install date.
        /// </summary>
        /// <returns>The product instll date.</returns>
        public static DateTime? GetInstallDate()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Identifiers.IDS_SOFTWARE_CYLEDEX_BRAROLIO_WORD, RegistryKeyPermissionCheck.ReadSubTree);
            if (regKey == null)
                return null;

            if (regKey.GetValue(Identifiers.IDS_INSTALLDATE) == null)
                return null;

            long ticks = (long)regKey.GetValue(Identifiers.IDS_INSTALLDATE);
            return new DateTime(2000, 1, 1).AddMinutes(ticks);
        }



        /// <summary>
        /// Gets the release date of the product library (Cyledex.Toolkit.Word.dll).
        /// </summary>
        /// <returns>The release date of the product library (Cyledex.Toolkit.Word.dll).</returns>
        /// <exception cref="System.Exception">Throws an exception if the value could not be retrieved.</exception>
        public static DateTime GetReleaseDate()
        {
            ProductReleaseDateAttribute releaseDateAttribute = (from ProductReleaseDateAttribute attribute2 in Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ProductReleaseDateAttribute), false) select attribute2).SingleOrDefault();
            if (releaseDateAttribute == null)
                throw new Exception("The product release date could not be determined.");

            return releaseDateAttribute.ReleaseDate;
        }
    }
}
