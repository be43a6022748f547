using System.Runtime.InteropServices;
using System.Xml;
using Cyledex.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    ///  Represents an bound barcode (in QR Code format) element definition.
    /// </summary>
    [ComVisible(true)]
    public class BarcodeElementDefinition : BindableElementDefinition
    {
        private BarcodeSymbology _symbology;

        internal BarcodeElementDefinition(DocumentGenerator ownerDocumentGenerator) : base(ownerDocumentGenerator) { }

        internal override ElementType GetElementType()
        {
            return ElementType.Barcode;
        }

        /// <summary>
        /// Gets or sets the symbology type of the barcode
        /// </summary>
        public BarcodeSymbology Symbology
        {
            get { return _symbology; }
            set { _symbology = value; }
        }
        
        protected override void OnDeserialize(XmlElement elementXElement)
        {
            base.OnDeserialize(elementXElement);
            var sym = XmlValueReader.GetAttribute(elementXElement, ResourceStrings.GetString(1626280853));
            // A missing or empty attribute defaults to QR Code. A non-numeric value throws from
            // int.Parse, and an out-of-range number is cast through without a check.
            Symbology = !string.IsNullOrEmpty(sym) ? (BarcodeSymbology)int.Parse(sym) : BarcodeSymbology.QrCode;
        }
    }
}
