using System.Runtime.InteropServices;
using Cyledex.Xml;

namespace Cyledex.Toolkit.Reporting.Data.Hdm
{
    /// <summary>
    /// Specifies options for a <see cref="RecordType"/>.
    /// </summary>
    [ComVisible(true)]
    public class RecordTypeOptions
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="RecordTypeOptions"/> type.
        /// </summary>
        public RecordTypeOptions()
        {
        }

        /// <summary>
        /// Gets or sets the label code.
        /// </summary>
        public string LabelCode { get; set; }
    }
}
