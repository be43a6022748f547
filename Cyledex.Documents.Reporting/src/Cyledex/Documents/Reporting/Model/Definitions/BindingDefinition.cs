/*
 * Holds one binding read from template definition XML: its data kind, source text, path and
 * optional target type. LoadFromElement finds the binding element under a parent, and Deserialize
 * fills the fields from its attributes. The setters are private, so after loading the fields
 * change only through Deserialize.
 */
using System.Xml;
using System;
using Cyledex.Documents.Reporting.Model.Data;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    public class BindingDefinition
    {
        protected BindingDefinition()
        { }

        private DataKind mDataKind;

        public DataKind DataKind
        {
            get { return this.mDataKind; }
        }

        private void SetDataKind(DataKind value)
        {
            this.mDataKind = value;
        }

        private string mSourceText;

        public string SourceText
        {
            get { return this.mSourceText; }
        }

        private void SetSourceText(string value)
        {
            this.mSourceText = value;
        }

        private string mPath;

        public string Path
        {
            get { return this.mPath; }
        }

        private void SetPath(string value)
        {
            this.mPath = value;
        }

        private Type mDataType;

        internal Type GetDataType()
        {
            return this.mDataType;
        }

        private void SetDataType(Type value)
        {
            this.mDataType = value;
        }

        internal static BindingDefinition LoadFromElement(DocumentGenerator ownerDocumentGenerator, XmlElement parentXElement, string bindingXpath)
        {
            // The path is relative to the parent, and a missing binding element gives null rather
            // than an error.
            XmlElement bindingXElement = (XmlElement)parentXElement.SelectSingleNode(bindingXpath);
            if (bindingXElement == null)
            {
                return null;
            }

            BindingDefinition bindingDefinition = new BindingDefinition();
            bindingDefinition.Deserialize(ownerDocumentGenerator, bindingXElement);
            return bindingDefinition;
        }

        protected internal virtual bool Deserialize(DocumentGenerator ownerDocumentGenerator, XmlElement bindingXElement)
        {
            // dataKind must hold the enum's integer value; int.Parse failures here lie outside the
            // try below and reach the caller.
            this.SetDataKind((DataKind)int.Parse(XmlAttributes.GetAttributeValue(bindingXElement, "dataKind")));
            this.SetSourceText(XmlAttributes.GetAttributeValue(bindingXElement, "sourceText"));
            this.SetPath(XmlAttributes.GetAttributeValue(bindingXElement, "path"));
            string stringType = null;
            try
            {
                stringType = XmlAttributes.GetAttributeValue(bindingXElement, "type");
                // Type.GetType resolves assembly-qualified names, or short names from the core
                // library or calling assembly, so System.Int32 gives typeof(int); an unknown name
                // returns null and leaves the type unset.
                if (!string.IsNullOrEmpty(stringType))
                {
                    this.SetDataType(Type.GetType(stringType));
                }
            }
            catch
            {
                // Exceptions while resolving the type are reported as errors and loading
                // continues, so the method reports success in every case.
                ownerDocumentGenerator.OnError(Severity.Error,
                                               string.Format("Unexpected error while processing binding:\r\n" +
                                                              "SourceText:{0}\r\n" +
                                                              "Path:{1}\r\n" +
                                                              "Type:{2}",
                                                              this.SourceText,
                                                              this.Path,
                                                              stringType));
            }

            return true;
        }

        public override string ToString()
        {
            // SourceText appears only when non-empty; the path is always included, even when null
            // or empty.
            if (!string.IsNullOrEmpty(this.SourceText))
            {
                return "(SourceText=\"" + this.SourceText + "\" Path=\"" + this.Path + "\")";
            }

            return "(Path=\"" + this.Path + "\")";
        }
    }
}
