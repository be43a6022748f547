using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Licensing
{
    #region Consts

    /// <summary>
    /// A class containing constants and values used by Cyledex.
    /// </summary>
    public static class CyledexLicenseConsts
    {
        /// <summary>
        /// The name of the Cyledex license file.
        /// </summary>
        public const string LICENSE_FILENAME = "license.lic";

        /// <summary>
        /// The file path of the Cyledex license file.
        /// </summary>
        public static readonly string LicenseFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\lwr2v15jvh\\license-data\\" + LICENSE_FILENAME;

        /// <summary>
        /// The filename of the file storing the end time of the subscription notification.
        /// </summary>
        public const string SUBSCRIPTION_REMAINDER_DISMISS_FILENAME = "subscription_dismiss.txt";

        /// <summary>
        /// The collection of possible license duration types represented as strings.
        /// </summary>
        public static string[] LicenseDurationTypesStrings = new[] { "Permanent", "Trial" };

        /// <summary>
        /// Types of license duration supported by Cyledex.
        /// </summary>
        public enum LicenseDurationTypes { Permanent, Trial, TrialNoLicense, WithExpirationDate };

        /// <summary>
        /// Represents text "unlimited" in any of the license policies that limit the number of documents
        /// </summary>
        public const string UNLIMITED = "unlimited";

#region New Cyledex products and editions (from 4.0.0, version 2.5.0 of the license format)
        
        /// <summary>
        /// The collection of possible Cyledex products represented as strings.
        /// </summary>
        public static string[] CyledexProductsStrings = new[] { "Cyledex Toolkit for Word", "Cyledex Rendering Service" };

        /// <summary>
        /// The collection of possible code/prefix of a cyledex product in its license name
        /// </summary>
        public static string[] CyledexProductCodes = new[] { "Cyledex Toolkit Word", "Cyledex Rendering Service" };

        /// <summary>
        /// Supported Cyledex products.
        /// </summary>
        public enum CyledexProducts
        {
            /// <summary>
            /// These values are derived from positions in CyledexProductsStrings. Reordering
            /// either the enum or the array silently changes which product a license file names.
            /// </summary>
            CyledexToolkitWord,
            Drs,
            /// <summary>
            /// Cloudox has no entry in CyledexProductsStrings, so it is only reachable through the
            /// provider setting.
            /// </summary>
            Cloudox
        };

        /// <summary>
        /// The collection of possible Cyledex Toolkit for Word editions represented as strings.
        /// </summary>
        public static string[] CyledexToolkitEditionsStrings = new[] { "Standard", "Professional" };

        /// <summary>
        /// Cyledex Toolkit for Word editions.
        /// </summary>
        public enum CyledexToolkitEditions { Standard, Professional };

        /// <summary>
        /// License names of popular license packages.
        /// </summary>
        public static class LicenseNames
        {
            /// <summary>
            /// License name of a standard developer license.
            /// </summary>
            public const string STANDARD_DEVELOPER = "Standard Developer License";
            /// <summary>
            /// License name of a professional developer license.
            /// </summary>
            public const string PROFESSIONAL_DEVELOPER = "Professional Developer License";
            /// <summary>
            /// License name of a standard team license.
            /// </summary>
            public const string STANDARD_TEAM = "Standard Team License";
            /// <summary>
            /// License name of a professional team license.
            /// </summary>
            public const string PROFESSIONAL_TEAM = "Professional Team License";
            /// <summary>
            /// License name of a standard site OEM license.
            /// </summary>
            public const string STANDARD_SITE_OEM = "Standard Site OEM License";
            /// <summary>
            /// License name of a professional site OEM license.
            /// </summary>
            public const string PROFESSIONAL_SITE_OEM = "Professional Site OEM License";
        }

#endregion

#region Deprecated license packages

        /// <summary>
        /// Describes one legacy license pack. A null MaxDocCount is stored for the studio packs,
        /// which have no document count.
        /// </summary>
        internal sealed class Edition
        {
            private int? devCount;
            private int? maxDocCount;
            private CyledexToolkitEditions productEdition;

            internal int? DevCount
            {
                get { return devCount; }
                set { devCount = value; }
            }

            internal int? MaxDocCount
            {
                get { return maxDocCount; }
                set { maxDocCount = value; }
            }

            internal CyledexToolkitEditions ProductEdition
            {
                get { return productEdition; }
                set { productEdition = value; }
            }
        }

        /// <summary>
        /// Keyed by the exact license name, so lookups are case-sensitive and must match the text
        /// in the license file.
        /// </summary>
        internal static Dictionary<string, Edition> Editions = new Dictionary<string, Edition>
        {
            { "Cyledex Developer Standard License Pack", new Edition { DevCount = 1, MaxDocCount = 1, ProductEdition = CyledexToolkitEditions.Standard } },
            { "Cyledex Developer Professional License Pack", new Edition { DevCount = 1, MaxDocCount = 1, ProductEdition = CyledexToolkitEditions.Professional } },
            { "Cyledex Developer Standard License Pack Quad Pack", new Edition { DevCount = 5, MaxDocCount = 5, ProductEdition = CyledexToolkitEditions.Standard } },
            { "Cyledex Developer Professional License Pack Quad Pack", new Edition { DevCount = 5, MaxDocCount = 5, ProductEdition = CyledexToolkitEditions.Professional } },
            { "Cyledex Studio Standard License Pack", new Edition { DevCount = 10, MaxDocCount = null, ProductEdition = CyledexToolkitEditions.Standard } },
            { "Cyledex Studio Professional License Pack", new Edition { DevCount = 10, MaxDocCount = null, ProductEdition = CyledexToolkitEditions.Professional } },
        };

#endregion
    }
#endregion
}
