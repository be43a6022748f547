/*
 * Encodings for non-ASCII MIME header parameters; no member is zero, so a default value matches
 * neither.
 */
namespace Cyledex.AX.Email
{
    public enum DocSmtpMessageParameterEncodingMethod
    {
        Rfc2231 = 1,
        Rfc2047 = 2
    }
}
