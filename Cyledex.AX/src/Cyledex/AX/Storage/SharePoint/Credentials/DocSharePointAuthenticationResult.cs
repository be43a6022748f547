/*
 * Pairs an access token with the moment it expires; both are set once in the constructor and only
 * read afterwards, through the two properties.
 */
using System;

namespace Cyledex.AX.Storage.SharePoint.Credentials;

internal class DocSharePointAuthenticationResult
{
    readonly string _accessToken;
    readonly DateTimeOffset _expiresOn;

    internal DocSharePointAuthenticationResult(string accessToken, DateTimeOffset expiresOn)
    {
        _accessToken = accessToken;
        _expiresOn = expiresOn;
    }

    public string AccessToken => _accessToken;
    
    public DateTimeOffset ExpiresOn => _expiresOn;
}
