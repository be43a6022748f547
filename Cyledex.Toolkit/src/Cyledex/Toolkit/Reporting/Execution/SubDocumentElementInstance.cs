using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
    /// <summary>
    /// Represents an Sub-document element instance.
    /// </summary>
    [ComVisible(true)]
    public class SubDocumentElementInstance : BindableElementInstance
    {
        /// <summary>
        /// Stays null until a result is assigned; the array reference is stored and returned as
        /// given.
        /// </summary>
        private byte[] _resultBinaryData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubDocumentElementInstance"/> class.
        /// </summary>
        /// <param name="context">The template execution context.</param>
        /// <param name="declaration">The declaration of the element instance.</param>
        internal SubDocumentElementInstance(TemplateExecutionContext context, SubDocumentElementModel declaration)
            : base(context, declaration)
        {
        }

        /// <summary>
        /// Returns element declaration.
        /// </summary>
        internal SubDocumentElementModel SubDocumentHandle
        {
            // The cast throws InvalidCastException if the declaration is not a
            // SubDocumentElementModel.
            get { return (SubDocumentElementModel)base.GetBoundElement(); }
        }

        /// <summary>
        /// Gets or sets the result of resolving the Sub-document.
        /// </summary>
        public byte[] ResultBinaryData
        {
            get { return _resultBinaryData; }
            set { _resultBinaryData = value; }
        }
    }
}
