using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Credentials;

/// <summary>
/// An abstract base class for all other <see cref="IDocSharePointCredentials"/> providers.
/// </summary>
public abstract class DocSharePointCredentialsBase: IDocSharePointCredentials
{
    readonly ConditionalWeakTable<ClientContext, object> _alreadySet = new();

    /// <inheritdoc />
    public void SetCredentials(ClientContext clientContext)
    {
        // Contexts are tracked by reference, so each distinct context gets its own entry.

        // GetValue stores one value per context atomically, so concurrent calls for the same context
        // subscribe only once. Entries are dropped once their context is collected.
        var marker = new object();
        if (_alreadySet.GetValue(clientContext, _ => marker) != marker)
            return;

        SetCredentialsCore(clientContext);
    }

    protected abstract void SetCredentialsCore(ClientContext clientContext);
}
