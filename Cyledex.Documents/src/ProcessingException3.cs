/*
 * Sealed subtype of ProcessingException whose three constructors only forward their arguments to
 * the matching base constructors.
 */
using System;

internal sealed class ProcessingException3 : ProcessingException
{
    public ProcessingException3()
    { }

    public ProcessingException3(string message)
    : base(message)
    { }

    public ProcessingException3(string message, Exception innerException)
    : base(message, innerException) { }
}
