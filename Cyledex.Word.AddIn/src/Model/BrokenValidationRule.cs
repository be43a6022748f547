/*
 * Holds an immutable record of a failed validation rule: the property it concerns, its message and
 * its severity; ToString yields only the message for display.
 */
namespace Cyledex.Word.AddIn.Model
{
    internal class BrokenValidationRule
    {
        internal BrokenValidationRule(string propertyName, string message, Severity severity)
        {
            PropertyName = propertyName;
            Message = message;
            Severity = severity;
        }

        public string PropertyName { get; private set; }
        public string Message { get; private set; }
        public Severity Severity { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }
}
