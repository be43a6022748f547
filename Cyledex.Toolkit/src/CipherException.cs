/*
 * Declares a serializable ApplicationException subtype with the usual empty, message and
 * message-plus-inner-exception constructors, each handing its arguments to the base class.
 */
using System;

[SerializableAttribute]
internal class CipherException:
    System.ApplicationException
{
    public CipherException()
    { }

    public CipherException( string message ):
        base( message )
    { }

    public CipherException( string message, System.Exception innerException ):
        base( message, innerException )
    { }
}
