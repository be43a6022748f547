using System;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word
{
    /// <summary>Represents an error that has resulted in a failed document generation.</summary>
    public class Error
    {        
        private string message;

        private Severity severity;


        /// <summary>
        /// Internal: errors are created by the generator, and the properties are fixed after
        /// construction.
        /// </summary>
        internal Error(Severity severity, string message)
        {
            Message = message;
            Severity = severity;
        }

        /// <summary>Gets a value that indicates the human-readable description of the error.</summary>
        public string Message
        {
            get { return message; }
            private set { message = value; }
        }

        /// <summary>Gets a value that indicates the severity of the error.</summary>
        public Severity Severity
        {
            get { return severity; }
            private set { severity = value; }
        }

        /// <summary>Returns a string containing a human-readable description of the error.</summary>
        /// <returns>A string that describes the results of the document generation that has caused the error.</returns>
        /// <seealso cref="Message"/>
        public override string ToString()
        {
            return Message;
        }

        /// <summary>Determines whether this instance and another specified <see cref="T:System.Object"/>, have the same value.</summary>
        /// <returns><see langword="true"/> if <paramref name="obj"/> is a <see cref="Error"/> and its <see cref="Message"/> and <see cref="Severity"/> are the same as this instance; otherwise, <see langword="false"/>.</returns>
        /// <seealso cref="GetHashCode"/>
        public override bool Equals(object obj)
        {
            // Any object that is not an Error, including null, is unequal.
            Error other = obj as Error;
            if (other == null)
            {
                return false;
            }

            return Severity == other.Severity && Message == other.Message;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>The hash code for this instance.</returns>
        /// <seealso cref="Equals"/>
        public override int GetHashCode()
        {
            // Hashes only Message, so errors that differ only in severity share a hash but stay
            // unequal under Equals. Throws if Message is null.
            return Message.GetHashCode();
        }
    }
}
