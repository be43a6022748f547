namespace Cyledex.Documents.Reporting
{
    /// <summary>Represents an error that has resulted in a failed document generation (written from Cyledex.Word's Error).</summary>
    public class Error
    {
        internal Error(Severity severity, string message)
        {
            Message = message;
            Severity = severity;
        }

        /// <summary>Gets the human-readable description of the error.</summary>
        public string Message { get; private set; }

        /// <summary>Gets the severity of the error.</summary>
        public Severity Severity { get; private set; }

        public override string ToString()
        {
            return Message;
        }

        public override bool Equals(object obj)
        {
            Error other = obj as Error;
            return other != null && Severity == other.Severity && Message == other.Message;
        }

        public override int GetHashCode()
        {
            return Message.GetHashCode();
        }
    }

    /// <summary>Provides information for the <see cref="DocumentGenerator.ElementInitializing"/> and <see cref="DocumentGenerator.ElementInitialized"/> events.</summary>
    public class ElementInitializeEventArgs : System.EventArgs
    {
        internal ElementInitializeEventArgs(Model.ElementBase element)
        {
            Element = element;
        }

        /// <summary>Gets the element that is being initialized.</summary>
        public Model.ElementBase Element { get; private set; }
    }
}

namespace Cyledex.Documents.ObjectModel.Reporting
{
    /// <summary>Asks the handler for the text of a label code (the label elements of a template).</summary>
    public class LabelRequestEventArgs : System.EventArgs
    {
        internal LabelRequestEventArgs(string labelCode)
        {
            LabelCode = labelCode;
        }

        /// <summary>Gets the code of the requested label.</summary>
        public string LabelCode { get; private set; }

        /// <summary>Gets or sets the text of the label.</summary>
        public string Text { get; set; }
    }
}
