/*
 * Wraps a script evaluation result for display, exposing whether it failed and, if so, a
 * single-line error message; subclasses reach the wrapped result through the protected property.
 */
using System.Linq;
using M = Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Describes the result of a script evaluation at certain location in the template.
    /// </summary>
    internal abstract class ResultViewModel : ViewModelBase
    {
        protected ResultViewModel(M.Result result)
        {
            Result = result;
        }

        protected M.Result Result { get; }

        public bool IsErroneous => Result.IsErroneous;

        public string ErrorMessage
        {
            get
            {
                if (!IsErroneous)
                {
                    return string.Empty;
                }

                // Takes the message of the first Error-severity diagnostic and turns each CR and
                // LF into a space, so "a\r\nb" becomes "a  b".
                return Result.Diagnostics.FirstOrDefault(d => d.Severity == M.DiagnosticSeverity.Error).Message
                    .Replace('\r', ' ')
                    .Replace('\n', ' ');
            }
        }
    }
}
