/*
 * Sealed ProcessingException subtype with no state of its own; its constructors only forward
 * message and inner exception to the base.
 */
using System;

internal sealed class ProcessingException2 : ProcessingException
{
    public ProcessingException2()
    { }

    public ProcessingException2(string message)
        : base(message)
    { }

    public ProcessingException2(string message, Exception innerException)
        : base(message, innerException)
    { }
}
