using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.Reporting.Model.Definitions;

/// <summary>The part of an element a formatting binding applies to (Cyledex.Word.AddIn's TargetWordObjectType).</summary>
internal enum ElementFlags
{
    Default = 0,
}

/// <summary>A formatting binding of an element definition: what it applies to, which format and the binding.</summary>
internal sealed class BindingEntry
{
    internal readonly ElementFlags Flags;
    internal readonly BindingMode Mode;
    internal readonly BindingDefinition Binding;

    internal BindingEntry(ElementFlags flags, BindingMode mode, BindingDefinition binding)
    {
        Flags = flags;
        Mode = mode;
        Binding = binding;
    }
}

/// <summary>The language of a template's definition; a missing mode attribute means a Word (classic) report.</summary>
internal enum ProcessingMode
{
    Word = 0,
}

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>The symbology of a barcode element (the values of Cyledex.Toolkit's BarcodeSymbology).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum BarcodeSymbology
    {
        QrCode = 12,
    }
}

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
    /// <summary>The kind of a template (a Dynamics AX template has an AX data-source package).</summary>
    internal enum TemplateType
    {
        CyledexAx = 1,
    }

    /// <summary>Where an XML schema came from (as Cyledex.Word.AddIn's SchemaOrigin).</summary>
    public enum SchemaOrigin
    {
        SampleXml = 1,
        Xsd = 2,
    }

    /// <summary>The preview data of a data source (sample XML for an XML source).</summary>
    public interface IPreviewData
    {
        /// <summary>Writes the preview data into the template metadata.</summary>
        void Serialize(System.Xml.Linq.XElement previewDataXElement);
    }
}

namespace Cyledex.Documents.Reporting.TemplateManagement.AX
{
    /// <summary>Where the data of an AX template comes from.</summary>
    internal enum AxDataSourceType
    {
        Ssrs = 0,
        ProcessingForms = 1,
    }
}

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    /// <summary>The key values of one group of an XML group element, compared value by value.</summary>
    internal sealed class GroupKey : List<object>
    {
        internal GroupKey(object[] keys) : base(keys)
        {
        }

        public override bool Equals(object obj)
        {
            return obj is GroupKey && ((GroupKey)obj).SequenceEqual(this);
        }

        public override int GetHashCode()
        {
            return this.Aggregate(17, (hash, key) => hash * 31 + (key == null ? 0 : key.GetHashCode()));
        }
    }
}
