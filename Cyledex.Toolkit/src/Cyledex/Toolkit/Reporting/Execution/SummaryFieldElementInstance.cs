using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
    /// <summary>
    /// Represents a Summary-Field element instance.
    /// </summary>
    [ComVisible(true)]
    public class SummaryFieldElementInstance : BindableElementInstance
    {
        /// <summary>
        /// The raw and formatted results are set independently; nothing here keeps them consistent
        /// with each other.
        /// </summary>
        private object _resultValue;
        private string _resultFormattedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryFieldElementInstance"/> class.
        /// </summary>
        /// <param name="context">The template execution context.</param>
        /// <param name="declaration">The declaration of the element instance.</param>
        internal SummaryFieldElementInstance(TemplateExecutionContext context, SummaryFieldModel declaration)
            : base(context, declaration)
        {
        }

        /// <summary>
        /// Returns element declaration.
        /// </summary>
        internal SummaryFieldModel GetSummaryWrapper()
        {
            // The cast throws InvalidCastException if the declaration is not a SummaryFieldModel.
            return (SummaryFieldModel)base.GetBoundElement();
        }

        /// <summary>
        /// Gets or sets the result of resolving the element.
        /// </summary>
        public object ResultValue
        {
            get
            {
                return _resultValue;
            }
            set
            {
                _resultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the formatted result of resolving the element.
        /// </summary>
        public string ResultFormattedValue
        {
            get
            {
                return _resultFormattedValue;
            }
            set
            {
                _resultFormattedValue = value;
            }
        }
    }
}
