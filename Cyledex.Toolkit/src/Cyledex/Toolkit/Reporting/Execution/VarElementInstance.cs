using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
    /// <summary>
    /// Represents an Variable element instance.
    /// </summary>
    [ComVisible(true)]
    public class VarElementInstance : BindableElementInstance
    {
        /// <summary>
        /// Stays null until a value is assigned, so a null result reads the same as an unset one.
        /// </summary>
        private object _resultValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="VarElementInstance"/> class.
        /// </summary>
        /// <param name="context">The template execution context.</param>
        /// <param name="declaration">The declaration of the element instance.</param>
        internal VarElementInstance(TemplateExecutionContext context, VarDataObject declaration)
            : base(context, declaration)
        {
        }

        /// <summary>
        /// Returns declaration of this element.
        /// </summary>
        internal VarDataObject VarHandle
        {
            // The cast throws InvalidCastException if the declaration is not a VarDataObject.
            get { return (VarDataObject)base.GetBoundElement(); }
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
    }
}
