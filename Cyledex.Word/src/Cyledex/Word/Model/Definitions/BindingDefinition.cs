/*
 * Describes one data binding read from a definition element: its data kind, the expression text
 * entered by the user, the path to the bound member and an optional target type. Load finds the
 * binding element under a parent and returns null when it is absent, and Deserialize reads the
 * attributes. The type it resolves is what XML value objects later use to convert their final
 * text.
 */
using System;
using System.IO;
using System.Xml;
using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model.Definitions
{
    public class BindingDefinition
    {
        #region data
        private DataKind _dataKind;
        private string _text;
        private string _path;
        private Type _typeBoundTo;
        #endregion

        #region public and protected

        protected BindingDefinition() { }

        /// <summary>
        /// The <see cref="Data.DataKind"/> of the binding.
        /// </summary>
        public DataKind DataKind
        {
            get { return _dataKind; }
        }

        private void setIntDataKind(DataKind value)
        {
            _dataKind = value;
        }

        /// <summary>
        /// The expression which may be set while creating the report in Word or an empty string.
        /// </summary>
        public string SourceText
        {
            get { return _text; }
        }

        private void setIntSourceText(string value)
        {
            _text = value;
        }

        /// <summary>
        /// The path to the bound data member.
        /// </summary>
        public string Path
        {
            get { return _path; }
        }

        private void setIntPath(string value)
        {
            _path = value;
        }
        #endregion

        #region internal
        internal Type GetDataType()
        {
            return _typeBoundTo;
        }

        private void setIntTypeBoundTo(Type value)
        {
            _typeBoundTo = value;
        }

        /// <summary>
        /// Only the first element matching xpath is used; a missing element yields null rather than
        /// an empty definition, so callers must handle a null binding.
        /// </summary>
        internal static BindingDefinition Load(DocumentGenerator ownerDocumentGenerator, XmlElement parentNode, string xpath)
        {
            XmlElement bindingXElement = (XmlElement)parentNode.SelectSingleNode(xpath);

            if (bindingXElement == null)
                return null;

            BindingDefinition dataBinding = new BindingDefinition();
            dataBinding.Deserialize(ownerDocumentGenerator, bindingXElement);

            return dataBinding;
        }
        protected internal virtual bool Deserialize(DocumentGenerator ownerDocumentGenerator, XmlElement bindingXElement)
        {
            // The kind attribute holds the numeric DataKind value; Int32.Parse throws on
            // non-numeric text and sits outside the try block, while the enum cast accepts any
            // integer, even one that names no member.
            this.setIntDataKind((DataKind)Int32.Parse(XmlAttributeHelpers.GetAttribute(bindingXElement, "kind")));
            this.setIntSourceText(XmlAttributeHelpers.GetAttribute(bindingXElement, "text"));
            this.setIntPath(XmlAttributeHelpers.GetAttribute(bindingXElement, "path"));

            string typeBoundTo = null;
            try
            {
                typeBoundTo = XmlAttributeHelpers.GetAttribute(bindingXElement, "typeBoundTo");
                // Type.GetType returns null for a name it cannot resolve, which leaves the type
                // unset without an error; only a thrown exception is reported, and loading still
                // returns true. Framework names such as "System.Int32" resolve without an assembly
                // name.
                if (!string.IsNullOrEmpty(typeBoundTo))
                    this.setIntTypeBoundTo(Type.GetType(typeBoundTo));
            }
            catch
            {
                ownerDocumentGenerator.AddError(Severity.Error, string.Format(TextRes.Get("DataExp_XmlLoadTypeError"), this.SourceText, this.Path, typeBoundTo));
            }

            return true;
        }

        /// <summary>
        /// Text "Total" and path "/a" give "Text: Total, Path: /a"; without text only the path part
        /// is produced.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(SourceText))
                return "Text: " + SourceText + ", Path: " + Path + "";
            else
                return "Path: " + Path + "";
        }
        #endregion
    }
}
