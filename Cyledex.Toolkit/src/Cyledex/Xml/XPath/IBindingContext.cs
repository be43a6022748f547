using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace Cyledex.Xml.XPath
{
    /// <summary>
    /// Gives XPath evaluation its view of data sources, data contexts, variables, labels and list
    /// or group results for the binding being processed.
    /// </summary>
    internal interface IBindingContext
    {
        /// <summary>
        /// Identifies the binding that this context resolves values for.
        /// </summary>
        string BindingId { get; }

        (bool hasValue, bool hasPreviousValue, XmlElement value) TryGetDataSourceValue(string dataSourceName);

        (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetDataContextValue(int ancestorLevel);

        (bool hasValue, object value) TryGetVariableValue(string variableName);

        /// <summary>
        /// Attempts to resolve the translation of the specified label code to
        /// its translation text in the language/locale of the processed OPC document.
        /// </summary>
        bool TryResolveLabelTranslation(string labelCode, [NotNullWhen(true)] out string labelTranslation);

        /// <summary>
        /// Gets the currently processed <see cref="XmlNode"/> collection as evaluated by the last processed &lt;List/&gt; 
        /// or &lt;Group/&gt; element in the template document.
        /// Returns an empty sequence if such a collection is currently not available (e.g. the list/group has not been yet 
        /// evaluated, there is no such element in the template document).
        /// </summary>
        (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetCurrentlyProcessedListOrGroupElementResultingCollection();

        /// <summary>
        /// Gets the last processed <see cref="XmlNode"/> collection as evaluated by the last processed &lt;List/&gt; 
        /// or &lt;Group/&gt; element in the template document.
        /// Returns an empty sequence if such a collection is not available (e.g. there is no such element in the 
        /// template document).
        /// </summary>
        /// <remarks>
        /// Returns the last processed collection even when the list/group has not been yet processed (e.g. when it is 
        /// declared later in the document).
        /// </remarks>
        (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetLastProcessedListOrGroupElementResultingCollection();
    }
}
