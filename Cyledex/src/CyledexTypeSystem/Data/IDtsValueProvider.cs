using System.Linq;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// The interface is for internal use only. It may change at any time, and should not be used for anything else.
    /// </summary>
    internal interface IDtsValueProvider
    {
        /// <summary>
        /// Gets DtsValue from the field value
        /// </summary>
        /// <param name="fieldValue">The field value to return Dts value for</param>
        DtsValueBase GetDtsValue(FieldValue fieldValue);
    }
}
