using System.Collections.Generic;
using Cyledex.ReportingServices.Client;
using Stubs;
using Xunit;

namespace Cyledex.ReportingServices.Wpf.Tests
{
    public class DrsConnectTests
    {
        [Fact]
        public void ConnectsWithUserNameAndPasswordAndRefusesOtherSignIns()
        {
            using (var server = new DrsServer(new Dictionary<string, string> { { "ann", "secret" } }))
            {
                string error;
                var ann = new DrsConnectionInfo { AuthenticationType = DrsAuthenticationType.UsernamePassword, HostName = server.HostName, Username = "ann", Password = "secret" };
                Assert.True(ann.ConnectToDrs(out error));
                Assert.Null(error);
                Assert.Same(ann, DrsConnectionInfo.Current);

                var wrong = new DrsConnectionInfo { AuthenticationType = DrsAuthenticationType.UsernamePassword, HostName = server.HostName, Username = "ann", Password = "guess" };
                Assert.False(wrong.ConnectToDrs(out error));
                Assert.Equal("Invalid user name or password.", error);

                var windows = new DrsConnectionInfo { AuthenticationType = DrsAuthenticationType.Windows, HostName = server.HostName };
                Assert.False(windows.ConnectToDrs(out error));
                Assert.Contains("Windows", error);
                Assert.Same(ann, DrsConnectionInfo.Current);
            }
        }
    }
}
