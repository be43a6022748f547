    /// <summary>
    /// Application exception type whose constructors pass a message, an inner exception, or both to
    /// System.Exception.
    /// </summary>
    [System.Serializable]
    internal class AppException : System.Exception
    {
        public AppException()
        {
        }

        public AppException(string message) : base(message)
        {
        }

        /// <summary>
        /// Copies the inner exception's message as its own; a null inner throws
        /// NullReferenceException here.
        /// </summary>
        public AppException(System.Exception inner) : base(inner.Message, inner)
        {
        }

        public AppException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
