using System;

namespace Cyledex.AX.Framework.ErrorHandling.CheckedExceptions
{
    /// <summary>
    /// Base of the exceptions a toolkit service reports to its caller on purpose.
    /// </summary>
    public class CyledexServiceException : Exception
    {
        public CyledexServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
