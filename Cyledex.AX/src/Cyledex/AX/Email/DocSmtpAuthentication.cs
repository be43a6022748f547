/*
 * How a mail client signs in to an SMTP server, if at all.
 */
namespace Cyledex.AX.Email
{
    public enum DocSmtpAuthentication
    {
        None = 0,
        UsernameAndPassword = 1,
        Ntlm = 2
    }
}
