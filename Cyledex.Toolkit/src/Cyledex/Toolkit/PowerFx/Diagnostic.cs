using System.Runtime.InteropServices;
using Microsoft.PowerFx;

namespace Cyledex.Toolkit.PowerFx
{
    /// <summary>
    /// Represents a diagnostic with a message.
    /// </summary>
    [ComVisible(true)]
    public class Diagnostic
    {
        /// <summary>
        /// Set once in the constructor; the diagnostic is immutable.
        /// </summary>
        private readonly string _message;
	
        /// <summary>
        /// Initializes a new instance of <see cref="Diagnostic"/> class with the specified error messages.
        /// </summary>
        /// <param name="message">The localized message that describes the problems associated with the diagnostic.</param>
        public Diagnostic(string message) 
        {
            _message = message;
        }

        /// <summary>
        /// Gets the localized message that describes the problems associated with the diagnostic.
        /// </summary>
        public string Message => _message;

        /// <summary>
        /// Returns a string representation of this diagnostic.
        /// </summary>
        /// <returns>A string representation of this diagnostic.</returns>
        public override string ToString()
        {
            // Lets a diagnostic be printed or concatenated directly as its message text.
            return Message;
        }
    }
}
