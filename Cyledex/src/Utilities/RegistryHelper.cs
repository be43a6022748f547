using System.Security.AccessControl;
using Microsoft.Win32;

namespace Cyledex.Utilities
{   
    /// <summary>
    /// Holds only the names of registry values; nothing here opens or reads the registry.
    /// </summary>
    class RegistryHelper
    {
        #region Constructor

        /// <summary>
        /// Default constructor for RegistryHelper class.
        /// </summary>
        public RegistryHelper()
        {

        }
        #endregion

        #region Protected classes
        /// <summary>
        /// Name of values that are stored under the CyledexToolkit registry key.
        /// </summary>
        internal class CyledexToolkitKeyValueNames
        {
            /// <summary>
            /// Name of the registry value used to access Cyledex application product code
            /// </summary>
            /// <value>The name of the ProductCode registry value.</value>
            public const string ProductCode = "ProductCode";
            /// <summary>
            /// Name of the registry value used to access Cyledex application installation directory
            /// </summary>
            /// <value>The name of the InstallDir registry value.</value>
            public const string InstallDir = "InstallDir";
            /// <summary>
            /// Name of the registry value used to access Cyledex application installation date
            /// </summary>
            /// <value>The name of the InstallDate registry value.</value>
            public const string InstallDate = "InstallDate";
            /// <summary>
            /// Name of the registry value used to access Cyledex application license information.
            /// </summary>
            /// <value>The name of the License registry value.</value>
            public const string License = "License";
            /// <summary>
            /// Name of the registry value used to access Cyledex application example browser Bin folder
            /// </summary>
            /// <value>The name of the ExampleBrowserBinFolder registry value.</value>
            public const string ExampleBrowserBinFolder = "ExampleBrowserBinFolder";
            /// <summary>
            /// Name of the registry value used to access Cyledex application example browser Source folder.
            /// </summary>
            /// <value>The name of the ExampleBrowserSrcFolder registry value.</value>
            public const string ExampleBrowserSrcFolder = "ExampleBrowserSrcFolder";
            /// <summary>
            /// Name of the registry value used to access Cyledex application documentation URl.
            /// </summary>
            /// <value>The name of the DocumentationUrl registry value.</value>
            public const string DocumentationUrl = "DocumentationUrl";
        }
        #endregion

    }
}
