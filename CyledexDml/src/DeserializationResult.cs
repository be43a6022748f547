using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// The object built by a deserialization together with the errors and warnings it reported.
    /// </summary>
    public class DeserializationResult
    {
        internal DeserializationResult(IEnumerable<DeserializationError> errors, object instance)
        {
            Errors = new List<DeserializationError>(errors);
            Instance = instance;
        }

        public IList<DeserializationError> Errors { get; private set; }

        public object Instance { get; private set; }
    }

    /// <summary>
    /// One error or warning found while deserializing.
    /// </summary>
    public class DeserializationError
    {
        internal DeserializationError(Severity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        public Severity Severity { get; private set; }

        public string Message { get; private set; }
    }
}
