/*
 * Forwards XPath label requests to an ILabelProvider from a callback object used over remoting.
 * Dispose disconnects the object, so remote callers can no longer reach it.
 */
using System;
using System.Runtime.Remoting;
using Cyledex.AX.Reporting;
using Cyledex.AX.Services.Contracts.Documents;

internal sealed class XPathLabelCallbackProxy : XPathLabelCallback, IDisposable
{
    private ILabelProvider _labelProvider;

    public XPathLabelCallbackProxy(ILabelProvider provider)
    {
        _labelProvider = provider;
    }

    public override string ProvideLabel(string helpLabel)
    {
        return _labelProvider.ProvideLabel(helpLabel);
    }

    public void Dispose()
    {
        RemotingServices.Disconnect(this);
    }
}
