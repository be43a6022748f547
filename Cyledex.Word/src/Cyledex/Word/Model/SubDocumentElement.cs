using System;

using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model
{
    /// <summary>
    /// Represents a document element, which generates sub-document from content.
    /// </summary>
    public class SubDocumentElement : BindableElement
    {
        private DocumentFormat _documentFormat;

        internal SubDocumentElement(DocumentGenerator owner, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(owner, elementDefinition, parent, dataContext)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating the format of the content of this <see cref="SubDocumentElement"/>.
        /// </summary>
        /// <value>The format of the content of this <see cref="SubDocumentElement"/>.</value>
        /// <remarks>
        /// The sub-document content can be in <c>.docx</c> or <c>.rtf</c> format.
        /// </remarks>
        public DocumentFormat DocumentFormat
        {
            get { return _documentFormat; }
            set { _documentFormat = value; }
        }

        /// <summary>
        /// Gets or sets the content of the sub-document.
        /// </summary>
        /// <value>A <see cref="byte"/>-array containing the document content.</value>
        public new byte[] Value
        {
            get { return (byte[])base.Value; }
            set { base.Value = value; }
        }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();

            SubDocumentElementDefinition definition = (SubDocumentElementDefinition)GetDefinition();

            // The format, .docx or .rtf, comes from the definition, not from the bound data.
            DocumentFormat = definition.DocumentFormat;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Only the resolved FinalValue is used. With no value object the element gets a null
            // Value.
            object value = GetValueObject() != null ? GetValueObject().FinalValue : null;

            // a base64-encoded string is accepted as well
            if (value != null && value is string)
            {
                try
                {
                    // A string is decoded as base64. A malformed string is reported, and Value is
                    // left unassigned.
                    value = Convert.FromBase64String((string) value);
                }
                catch
                {
                    GetGenerator().AddError(
                        Severity.Error,
                        string.Format(AppStrings.SubDocument_Init_BindingNotResolved, ValueBinding, GetValueObject().ActualTypeDescription));
                    return;
                }
            }

            // After decoding, only a byte array or null is accepted. Any other type is reported,
            // and Value is left unassigned.
            if (value != null && !(value is byte[]))
            {
                GetGenerator().AddError(
                    Severity.Error,
                    string.Format(AppStrings.SubDocument_Init_BindingReturnedWrongType, ValueBinding, value.GetType()));
                return;
            }

            Value = (byte[])value;
        }
    }
}
