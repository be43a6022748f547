using System;
using System.Net;
using Cyledex.ReportingServices.Client.DrsServiceReference;

namespace Cyledex.ReportingServices.Client
{
    public enum DrsAuthenticationType
    {
        Windows,
        UsernamePassword
    }

    /// <summary>
    /// The DRS server to talk to and the sign-in to use; the last one that connected is <see cref="Current"/>.
    /// </summary>
    public class DrsConnectionInfo
    {
        public static DrsConnectionInfo Current { get; private set; }

        public DrsAuthenticationType AuthenticationType { get; set; }

        public string HostName { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Asks the server to accept this sign-in; on success this connection becomes <see cref="Current"/>.
        /// </summary>
        public bool ConnectToDrs(out string error)
        {
            try
            {
                var result = new CyledexServiceClient(this).Connect();
                error = result.Successful ? null : result.Error.Message;
            }
            catch (WebException ex)
            {
                error = ex.Message;
            }

            if (error == null)
                Current = this;
            return error == null;
        }
    }

    public static class DrsWebServiceProxy
    {
        public static CyledexServiceClient Create()
        {
            return new CyledexServiceClient(DrsConnectionInfo.Current);
        }
    }
}
