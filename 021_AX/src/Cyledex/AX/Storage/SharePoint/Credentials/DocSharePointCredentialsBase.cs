using System.Collections.Concurrent;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Credentials;

/// <summary>
/// An abstract base class for all other <see cref="IDocSharePointCredentials"/> providers.
/// </summary>
public abstract class DocSharePointCredentialsBase: IDocSharePointCredentials
{
    readonly ConcurrentDictionary<int, bool> _alreadySet = new();

    /// <inheritdoc />
    public void SetCredentials(ClientContext clientContext)
    {
        // Contexts are tracked by hash code, so two distinct contexts with equal hash codes would
        // share one entry and the second would never get credentials.
        var hashCode = clientContext.GetHashCode();

        // TryAdd is atomic, so concurrent calls for the same context subscribe only once. Entries
        // are never removed.
        if (!_alreadySet.TryAdd(hashCode, true))
            return;

        SetCredentialsCore(clientContext);
    }

    protected abstract void SetCredentialsCore(ClientContext clientContext);
}
