using System;

namespace Cyledex.AX.Storage.SharePoint.Common;

/// <summary>
/// Contains helper methods for working with SharePoint server URLs.
/// </summary>
public static class DocSharePointUrlHelper
{
    /// <summary>
    /// Combines URL paths.
    /// </summary>
    /// <param name="paths">One or more paths or URLs to be combined.</param>
    /// <returns>The combined URL path</returns>
    /// <remarks>
    /// The static Url.Combine() method from .NET is not suited for our work with SharePoint URLs.
    /// </remarks>
    public static string CombineUrlPath(params string[] paths)
    {
        if (paths == null || paths.Length == 0)
            return "";

        string combinedPath = paths[0].TrimEnd('/', '\\');
        if (paths.Length > 1)
        {
            for (int i = 1; i < paths.Length; i++)
                combinedPath += '/' + paths[i].Trim('/', '\\');
        }

        // The final trim strips any leading slash too, so the result is never server-rooted, e.g.
        // ("/sites/x/", "/doc") gives "sites/x/doc".
        return combinedPath.Trim('/', '\\');
    }

    /// <summary>
    /// For a given path, if it starts with a sub-site of the site specified in the <paramref name="siteUrl"/> parameter, returns the combined full URL path.
    /// </summary>
    /// <param name="siteUrl">The site URL.</param>
    /// <param name="path">The path, which can be absolute, server-relative or relative to the site specified by <paramref name="siteUrl"/>.</param>
    /// <returns>The absolute URL of the resource.</returns>
    /// <summary>
    /// The URL of a site on a host; a bare host name is taken as https.
    /// </summary>
    public static string GetSiteUrl(string hostName, string siteName) =>
        GetFullUrl(Uri.IsWellFormedUriString(hostName, UriKind.Absolute) ? hostName : "https://" + hostName, siteName);

    public static string GetFullUrl(string siteUrl, string path)
    {
        siteUrl = siteUrl.TrimEnd('\\', '/');
        var url = new Uri(siteUrl);
        string serverRelativeSiteUrl = url.LocalPath.Trim('\\', '/');

        if (!string.IsNullOrEmpty(path))
            path = path.Trim('\\', '/');

        if (string.IsNullOrWhiteSpace(path))
            return siteUrl;

        path = path.Trim('\\', '/');

        if (path.StartsWith(serverRelativeSiteUrl, StringComparison.InvariantCultureIgnoreCase))
            path = path.Remove(0, serverRelativeSiteUrl.Length).TrimStart('\\', '/');

        return CombineUrlPath(siteUrl, path);
    }

    /// <summary>
    /// For a given path, if it starts with a sub-site of the site specified in the <paramref name="siteUrl"/> parameter, returns the combined server-relative URL path.
    /// </summary>
    /// <param name="siteUrl">The site URL.</param>
    /// <param name="path">The path, which can be absolute, server-relative or relative to the site specified by <paramref name="siteUrl"/>.</param>
    /// <returns>The server-relative URL of the resource.</returns>
    public static string GetServerRelativePath(string siteUrl, string? path)
    {
        var url = new Uri(siteUrl);
        string serverRelativeSiteUrl = url.LocalPath.Trim('\\', '/');

        if (path != null)
            path = path.Trim('\\', '/');

        // An empty path resolves to the site itself, e.g. "/sites/team", or "/" for a root site.
        if (string.IsNullOrWhiteSpace(path))
            return '/' + serverRelativeSiteUrl;

        path = path.Trim('\\', '/');
        if (!string.IsNullOrEmpty(serverRelativeSiteUrl) && path.StartsWith(serverRelativeSiteUrl, StringComparison.InvariantCultureIgnoreCase))
        {
            path = path.Remove(0, serverRelativeSiteUrl.Length).TrimStart('\\', '/');
        }
        else if (path.StartsWith(siteUrl, StringComparison.OrdinalIgnoreCase))
        {
            path = path.Remove(0, siteUrl.Length).TrimStart('\\', '/');
        }
        // Avoids a double slash for a root site, whose server-relative part is empty.
        if (!string.IsNullOrEmpty(serverRelativeSiteUrl))
        {
            return '/' + serverRelativeSiteUrl + '/' + path;
        }

        return '/' + path;
    }

    /// <summary>
    /// Converts SharePoint resource path into an absolute path with leading forward slash.
    /// </summary>
    /// <param name="siteUrl">URL of the site.</param>
    /// <param name="path">The path to the resource.</param>
    /// <returns>The normalized SharePoint resource path.</returns>
    public static string GetResourceAbsolutePath(string siteUrl, string? path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return "/";
        }

        if (path != null)
            path = path.Trim('\\', '/');

        if (string.IsNullOrWhiteSpace(path))
            return "/";

        // Round-trips through the server-relative form so absolute, server-relative and
        // site-relative inputs all end up without the site prefix, e.g. "/sites/team/Docs/a.docx"
        // gives "/Docs/a.docx".
        path = GetServerRelativePath(siteUrl, path)
            .Trim('\\', '/');

        var url = new Uri(siteUrl);
        string serverRelativeSiteUrl = url.LocalPath.Trim('\\', '/');

        if (path.StartsWith(serverRelativeSiteUrl, StringComparison.InvariantCultureIgnoreCase))
            path = path.Remove(0, serverRelativeSiteUrl.Length).TrimStart('\\', '/');

        return '/' + path;
    }

    /// <summary>
    /// Determines whether the given URL points to a SharePoint personal site.
    /// </summary>
    /// <param name="hostNameOrUrl">Host name or URL to test.</param>
    /// <returns>True if the given URL points to a SharePoint personal site, false otherwise.</returns>
    public static bool IsPersonalSite(string hostNameOrUrl)
    {
        bool isPersonalSite = false;
        // A bare host name counts as relative, so a scheme is added before parsing.
        if (Uri.IsWellFormedUriString(hostNameOrUrl, UriKind.Relative))
        {
            hostNameOrUrl = "https://" + hostNameOrUrl;
        }
        if (Uri.TryCreate(hostNameOrUrl, UriKind.Absolute, out var hostUri))
        {
            // Personal-site hosts end in "-my" before the domain only when given as the first
            // label; the segment test covers personal sites addressed by path.
            if (hostUri.Host.Split('.')[0].EndsWith("-my", StringComparison.OrdinalIgnoreCase))
            {
                isPersonalSite = true;
            }
            else if (hostUri.Segments.Length > 1 && hostUri.Segments[1].Equals("personal/", StringComparison.OrdinalIgnoreCase))
            {
                isPersonalSite = true;
            }
        }
        return isPersonalSite;
    }
}
