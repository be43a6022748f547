/*
 * Carries the state of one rule check: a rule sets Message and Severity, and a failing rule that
 * sets no severity reports a warning.
 */
namespace Cyledex.Word.AddIn.Model
{
    internal class ValidationContext
    {
        public ValidationContext(string propertyName)
        {
            PropertyName = propertyName;
            Severity = Severity.Warning;
        }

        public string PropertyName { get; private set; }
        public string Message {get; set;}
        public Severity Severity { get; set; }
    }
}
