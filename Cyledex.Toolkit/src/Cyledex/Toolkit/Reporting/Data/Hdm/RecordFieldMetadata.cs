using Cyledex.Xml;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm
{
    /// <summary>
    /// Represents metadata about a field used in record types.
    /// </summary>
    [ComVisible(true)]
    public sealed class RecordFieldMetadata : FieldMetadata
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="RecordFieldMetadata"/> type.
        /// </summary>
        public RecordFieldMetadata() : base()
        {
        }
    }
}
