using System;
using System.Net;

/// <summary>Downloads a file from a URL; a failure gives its message instead of throwing.</summary>
internal static class Downloader
{
    public static bool TryDownloadFileAsBytes(string url, out byte[] bytes, out string errorMessage)
    {
        try
        {
            using (var client = new WebClient())
                bytes = client.DownloadData(url);
            errorMessage = null;
            return true;
        }
        catch (Exception e) when (e is WebException || e is ArgumentException || e is NotSupportedException || e is UriFormatException)
        {
            bytes = null;
            errorMessage = e.Message;
            return false;
        }
    }
}
