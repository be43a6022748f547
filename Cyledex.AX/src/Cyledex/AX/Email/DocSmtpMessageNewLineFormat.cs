/*
 * Line-ending styles of a message, stored in a single byte.
 */
namespace Cyledex.AX.Email
{
    public enum DocSmtpMessageNewLineFormat : byte
    {
        Unix = 0,
        Dos = 1,
        Mixed = 2
    }
}
