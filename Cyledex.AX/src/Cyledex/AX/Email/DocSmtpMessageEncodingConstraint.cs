/*
 * Limit on the transfer encoding of an outgoing message: none, 8-bit or 7-bit.
 */
namespace Cyledex.AX.Email
{
    public enum DocSmtpMessageEncodingConstraint
    {
        None = 0,
        EightBit = 1,
        SevenBit = 2
    }
}
