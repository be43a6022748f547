/*
 * Wraps a failure message together with the exception that caused it.
 */
using System;

[Serializable]
internal sealed class OperationFailedException : Exception
{
    public OperationFailedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
