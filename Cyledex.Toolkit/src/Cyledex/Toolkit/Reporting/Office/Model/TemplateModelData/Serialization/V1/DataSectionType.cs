using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1
{
    /// <summary>
    /// Specifies the section of the JSON data file in <see cref="JsonDataContract_V1"/>.
    /// </summary>
    [ComVisible(true)]
    public enum DataSectionType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        None,


        /// <summary>
        /// Specifies the main section of the JSON data file.
        /// </summary>
        Main,

        /// <summary>
        /// Specifies the 'general' section of the JSON data file.
        /// </summary>
        General,

        /// <summary>
        /// Specifies the 'parameters' section of the JSON data file.
        /// </summary>
        Parameters
    }
}
