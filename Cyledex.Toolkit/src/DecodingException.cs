/*
 * Declares a sealed, serializable exception deriving from AppException; each constructor passes
 * its message and inner exception unchanged to the matching base constructor.
 */
using System;

[Serializable]    
internal sealed class DecodingException : AppException
{
    public DecodingException() { }
    public DecodingException(string message) : base(message) { }
    public DecodingException(Exception inner) : base(inner) { }
    public DecodingException(string message, Exception inner) : base(message, inner) { }
}
