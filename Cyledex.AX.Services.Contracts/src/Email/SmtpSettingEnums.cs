/*
 * Serializable SMTP setting enums; the new-line format is byte-backed, and the parameter encoding
 * starts at 1, so Rfc2047 is 2.
 */
using System;

namespace Cyledex.AX.Services.Contracts.Email;

[Serializable]
internal enum SmtpAuthentication
{
    None,
    UsernameAndPassword,
    Ntlm
}

[Serializable]
internal enum SmtpMessageEncodingConstraint
{
    None,
    EightBit,
    SevenBit
}

[Serializable]
internal enum SmtpMessageNewLineFormat : byte
{
    Unix,
    Dos,
    Mixed
}

[Serializable]
internal enum SmtpMessageParameterEncodingMethod
{
    Rfc2231 = 1,
    Rfc2047
}
