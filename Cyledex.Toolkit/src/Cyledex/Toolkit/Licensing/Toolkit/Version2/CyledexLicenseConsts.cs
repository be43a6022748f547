/*
 * Gathers the fixed values the licensing code reads: the license file location and names, version
 * strings, and enums for duration, product and edition. Several enums come with string lists whose
 * index order maps text read from license files to enum values, so list order and enum order must
 * stay aligned. The class also holds a table that maps each developer license name to its allowed
 * users, allowed sites and edition. The static constructor fills that table once, before the class
 * is first used, and CyledexToolkitWordLicense reads it to derive editions, counts and license
 * codes.
 */
using System;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Licensing.Toolkit.Version2
{
    /// <summary>
    /// Represents Cyledex License constants
    /// </summary>
    internal static class CyledexLicenseConsts
    {
        /// <summary>
        /// Gets the file path of the license file for the specific version of Cyledex software
        /// </summary>
        public static readonly string LicenseFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Cyledex\" + LICENSE_FILENAME;

        /// <summary>
        /// The file used to save the day for which the subscription remainder was dismissed.
        /// </summary>
        public const string SUBSCRIPTION_REMAINDER_DISMISS_FILENAME = "subscription_dismiss.txt";

        /// <summary>
        /// Value for licensed users or licensed count of sites that are unlimited.
        /// </summary>
        public const string UNLIMITED = "unlimited";

        /// <summary>
        /// The evaluation period in days.
        /// </summary>
        internal const int EVALUATION_PERIOD_IN_DAYS = 30;

        /// <summary>
        /// Version 1.0 of Cyledex license files.
        /// </summary>
        internal const string LICENSE_VERSION_1_0 = @"1.0";

        /// <summary>
        /// Version of Cyledex license files.
        /// </summary>
        internal const string LICENSE_VERSION_2_0 = @"2.0";

        /// <summary>
        /// Developer license names.
        /// </summary>
        public static class LicenseNames
        {
            /// <summary>
            /// Standard Developer license.
            /// </summary>
            public const string STANDARD_DEVELOPER = @"Standard Developer License";

            /// <summary>
            /// Professional Developer license.
            /// </summary>
            public const string PROFESSIONAL_DEVELOPER = @"Professional Developer License";

            /// <summary>
            /// Standard Team license.
            /// </summary>
            public const string STANDARD_TEAM = @"Standard Team License";

            /// <summary>
            /// Professional Team license.
            /// </summary>
            public const string PROFESSIONAL_TEAM = @"Professional Team License";

            /// <summary>
            /// Standard Site OEM license.
            /// </summary>
            public const string STANDARD_SITE_OEM = @"Standard Site OEM License";

            /// <summary>
            /// Professional Site OEM license.
            /// </summary>
            public const string PROFESSIONAL_SITE_OEM = @"Professional Site OEM License";

            /// <summary>
            /// List of all developer license names.
            /// </summary>
            public static string[] All
            {
                get
                {
                    // A new array is built on each call, so a caller that changes it affects
                    // neither the constants nor other callers.
                    return (new string[] {
                        STANDARD_DEVELOPER,
                        PROFESSIONAL_DEVELOPER,
                        STANDARD_TEAM,
                        PROFESSIONAL_TEAM,
                        STANDARD_SITE_OEM,
                        PROFESSIONAL_SITE_OEM
                    });
                }
            }
        }

        /// <summary>
        /// Cyledex License name.
        /// </summary>
        public const string LICENSE_FILENAME = @"license.lic";

        /// <summary>
        /// Represents the available license duration type values.
        /// </summary>
        public enum LicenseDurationTypes
        {
            /// <summary>
            /// Permanent license
            /// </summary>
            Permanent,

            /// <summary>
            /// Trial license
            /// </summary>
            Trial,

            /// <summary>
            /// Licenseless trial license
            /// </summary>
            TrialNoLicense
        }

        /// <summary>
        /// License duration type string values.
        /// </summary>
        public static string[] LicenseDurationTypesStrings = new string[] { @"Permanent", @"Trial" };

        /// <summary>
        /// Products string values.
        /// </summary>
        public static string[] CyledexProductsStrings = new string[] { @"Cyledex Toolkit 2.0 for Word", @"Cloudox" };

        /// <summary>
        /// Cyledex product codes
        /// </summary>
        public static string[] CyledexProductCodes = new string[] { @"CYLEDEX_DTW", @"CLOUDOX" };

        /// <summary>
        /// Products.
        /// </summary>
        public enum CyledexProducts
        {
            /// <summary>
            /// Cyledex Toolkit for Word version 1.x 
            /// </summary>
            CyledexToolkitWord = 0,
            /// <summary>
            /// Cloudox
            /// </summary>
            Cloudox = 2,
            /// <summary>
            /// Cyledex Ax version 1.x
            /// </summary>
            CyledexAx = 3
        }

        /// <summary>
        /// Represents the editions of Cyledex Toolkit for Word for which License Code can be created
        /// </summary>
        public enum CyledexToolkitEditions
        {
            /// <summary>
            /// Standard
            /// </summary>
            Standard,
            /// <summary>
            /// Professional
            /// </summary>
            Professional
        }

        /// <summary>
        /// Cyledex Toolkit editions as string.
        /// </summary>
        public static string[] CyledexToolkitEditionsStrings = new string[] { @"Standard", @"Professional" };

        /// <summary>
        /// Cyledex Toolkit license model stored as dictionary with License Name as key and Licensed users,
        /// Licensed sites and Cyledex Toolkit edition entry as a value of the dictionary
        /// </summary>
        internal static Dictionary<string, LicenseModelEntry> CyledexToolkitLicenseModel;

        /// <summary>
        /// Runs once before any static member is first used, so CyledexToolkitLicenseModel is
        /// always filled by the time a lookup reaches it.
        /// </summary>
        static CyledexLicenseConsts()
        {
            // Developer licenses allow one user and one site, team licenses five of each, and site
            // OEM licenses ten users with unlimited sites; each Standard and Professional pair
            // differs only in edition.
            var standardDeveloper = new LicenseModelEntry();
            standardDeveloper.SetAllowedUsersNumber(1);
            standardDeveloper.SetAllowedSitesNumber(1);
            standardDeveloper.SetEdition(CyledexToolkitEditions.Standard);

            var professionalDeveloper = new LicenseModelEntry();
            professionalDeveloper.SetAllowedUsersNumber(1);
            professionalDeveloper.SetAllowedSitesNumber(1);
            professionalDeveloper.SetEdition(CyledexToolkitEditions.Professional);

            var standardTeam = new LicenseModelEntry();
            standardTeam.SetAllowedUsersNumber(5);
            standardTeam.SetAllowedSitesNumber(5);
            standardTeam.SetEdition(CyledexToolkitEditions.Standard);

            var professionalTeam = new LicenseModelEntry();
            professionalTeam.SetAllowedUsersNumber(5);
            professionalTeam.SetAllowedSitesNumber(5);
            professionalTeam.SetEdition(CyledexToolkitEditions.Professional);

            var standardSiteOem = new LicenseModelEntry();
            standardSiteOem.SetAllowedUsersNumber(10);
            // A null sites number means unlimited; CreateDtLicenseCode writes it as "unlimS", so
            // the Professional Site OEM permanent code ends in "10UunlimS".
            standardSiteOem.SetAllowedSitesNumber(null);
            standardSiteOem.SetEdition(CyledexToolkitEditions.Standard);

            var professionalSiteOem = new LicenseModelEntry();
            professionalSiteOem.SetAllowedUsersNumber(10);
            professionalSiteOem.SetAllowedSitesNumber(null);
            professionalSiteOem.SetEdition(CyledexToolkitEditions.Professional);

            // The keys are exactly the LicenseNames constants. A lookup with any other name throws
            // KeyNotFoundException, and a null name throws ArgumentNullException.
            CyledexToolkitLicenseModel = new Dictionary<string, LicenseModelEntry>() {
                { LicenseNames.STANDARD_DEVELOPER, standardDeveloper },
                { LicenseNames.PROFESSIONAL_DEVELOPER, professionalDeveloper },
                { LicenseNames.STANDARD_TEAM, standardTeam },
                { LicenseNames.PROFESSIONAL_TEAM, professionalTeam },
                { LicenseNames.STANDARD_SITE_OEM, standardSiteOem },
                { LicenseNames.PROFESSIONAL_SITE_OEM, professionalSiteOem }
            };
        }

        /// <summary>
        /// Licensed users, licensed sites and edition of a Cyledex Toolkit license.
        /// </summary>
        internal sealed class LicenseModelEntry
        {
            /// <summary>
            /// In either count, null stands for no limit rather than for a missing value.
            /// </summary>
            private int? _allowedUsersNumber;
            private int? _allowedSitesNumber;
            private CyledexToolkitEditions _edition;

            internal int? GetAllowedUsersNumber()
            {
                return _allowedUsersNumber;
            }

            /// <summary>
            /// Each model entry is a single shared instance, so a later call to any of these
            /// setters changes what every lookup for that license name returns.
            /// </summary>
            internal void SetAllowedUsersNumber(int? allowedUsersNumber)
            {
                _allowedUsersNumber = allowedUsersNumber;
            }

            internal int? GetAllowedSitesNumber()
            {
                return _allowedSitesNumber;
            }

            internal void SetAllowedSitesNumber(int? allowedSitesNumber)
            {
                _allowedSitesNumber = allowedSitesNumber;
            }

            internal CyledexToolkitEditions GetEdition()
            {
                return _edition;
            }

            internal void SetEdition(CyledexToolkitEditions edition)
            {
                _edition = edition;
            }
        }

        /// <summary>
        /// The name of the default Cyledex Toolkit license if there is no license specified.
        /// </summary>
        internal const string DEFAULT_DT_LICENSE_V1_CODE = "DT-PL-PE-10UxS";

        /// <summary>
        /// The name of the default Cyledex Toolkit license if there is no license specified.
        /// </summary>
        internal const string DEFAULT_DT_LICENSE_V1_NAME = "Professional Site OEM License";
    }
}
