using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    /// Represents the binding definition of an element, part of a background template.
    /// </summary>
    [ComVisible(true)]
    public class BindingDefinition
    {
        private DataKind _dataKind;
        private string _sourceText = null;
        private string _path;
        private Type _dataType;

        protected BindingDefinition() { }

        /// <summary>
        /// Gets the kind of the data that the bindings are going to resolve against - XML, Object Tree, or Ado.Net.
        /// </summary>
        /// <value>The kind of the data.</value>
        public DataKind DataKind
        {
            get { return _dataKind; }
        }

        private void SetDataKind(DataKind dataKind)
        {
            _dataKind = dataKind;
        }

        /// <summary>
        /// Gets the parameterized binding source. Can be <c>null</c> - meaning binding resolution will 
        /// rely on parent binding for determining the current binding source.
        /// </summary>
        /// <value>The source.</value>
        public string SourceText
        {
            get { return _sourceText; }
        }

        private void SetSourceText(string sourceText)
        {
            _sourceText = sourceText;
        }

        /// <summary>
        /// Gets the path of the source within a source, to bound an element to.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get { return _path; }
        }

        private void SetPath(string path)
        {
            _path = path;
        }

        internal Type GetValueType()
        {
            return _dataType;
        }

        private void SetDataType(Type dataType)
        {
            _dataType = dataType;
        }

        internal static BindingDefinition LoadFromXml(DocumentGenerator ownerDocumentGenerator,
                                                               XmlElement xmlElement,
                                                               string xPath)
        {
            // Returns null when the XPath matches nothing. A matched non-element node makes the
            // cast throw.
            var bindingXElement = (XmlElement)xmlElement.SelectSingleNode(xPath);
            if (bindingXElement == null)
                return null;

            var bindingDefinition = new BindingDefinition();
            bindingDefinition.Deserialize(ownerDocumentGenerator, bindingXElement);
            return bindingDefinition;
        }

        internal static void LoadList(DocumentGenerator ownerDocumentGenerator,
                                                               IList<BindingDefinition> list,
                                                               XmlElement xmlElement,
                                                               string xPath)
        {
            // Non-element matches are skipped silently and elements are appended in document
            // order. Existing list contents are kept.
            foreach (XmlNode node in xmlElement.SelectNodes(xPath))
            {
                if (node is XmlElement)
                {
                    var bindingDefinition = new BindingDefinition();
                    bindingDefinition.Deserialize(ownerDocumentGenerator, (XmlElement)node);
                    list.Add(bindingDefinition);
                }
            }
        }

        /// <summary>
        /// Deserialize this binding from its xml element.
        /// </summary>
        /// <param name="bindingXElement">xml element holding the binding definition.</param>
        protected internal virtual bool Deserialize(DocumentGenerator ownerDocumentGenerator, XmlElement bindingXElement)
        {
            // The data-kind attribute is required: a missing or non-numeric value throws here. The
            // value is cast to the enum without a range check.
            SetDataKind((DataKind)int.Parse(XmlValueReader.GetAttribute(bindingXElement, ResourceStrings.GetString(1626280218))));
            SetSourceText(XmlValueReader.GetAttribute(bindingXElement, ResourceStrings.GetString(1626278980)));
            SetPath(XmlValueReader.GetAttribute(bindingXElement, ResourceStrings.GetString(1626278999)));
            string dataTypeAttributeValue = null;
            try
            {
                dataTypeAttributeValue = XmlValueReader.GetAttribute(bindingXElement, ResourceStrings.GetString(1626278956));
                if (!string.IsNullOrEmpty(dataTypeAttributeValue))
                {
                    // Type.GetType returns null for a name that cannot be resolved, without
                    // throwing, so DataType stays null and values are left as text.
                    SetDataType(Type.GetType(dataTypeAttributeValue));
                }
            }
            catch
            {
                ownerDocumentGenerator.AddMessage(Severity.Error, string.Format(ResourceStrings.GetString(1626278967), SourceText, Path, dataTypeAttributeValue));
            }

            return true;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(SourceText))
            {
                return "{Binding definition using Source: '" + SourceText + "' and binding path:'" +
                       Path + "'}";
            }
            return "{Binding definition using binding path:'" + Path + "'}";
        }
    }
}
