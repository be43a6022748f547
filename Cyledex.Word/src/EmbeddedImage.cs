/*
 * Keeps an in-memory copy of an image part's bytes and content type, together with the part that
 * owns it, so images can be compared by content and written into another image part. The
 * constructor reads the whole stream at once. The image part and name are set only through their
 * setters.
 */
using System.IO;
using DocumentFormat.OpenXml.Packaging;

internal sealed class EmbeddedImage
{
    private byte[] _bytes;
    private OpenXmlPart _part;
    private ImagePart _imagePart;
    private string _imageName;
    private string _contentType;

    public EmbeddedImage(ImagePart imagePart, OpenXmlPart ownerPart)
    {
        SetPart(ownerPart);
        using (var stream = imagePart.GetStream(FileMode.Open, FileAccess.Read))
        {
            _bytes = new byte[stream.Length];
            var offset = 0;
            // Read may return fewer bytes than asked, so this loops; a zero read ends early and
            // leaves the rest of the buffer zeroed.
            while (offset < _bytes.Length)
            {
                var read = stream.Read(_bytes, offset, _bytes.Length - offset);
                if (read == 0)
                    break;
                offset += read;
            }
        }
        SetContentType(imagePart.ContentType);
    }

    public OpenXmlPart GetPart()
    {
        return _part;
    }

    public void SetPart(OpenXmlPart part)
    {
        _part = part;
    }

    public ImagePart GetImagePart()
    {
        return _imagePart;
    }

    public void SetImagePart(ImagePart imagePart)
    {
        _imagePart = imagePart;
    }

    public string GetImageName()
    {
        return _imageName;
    }

    public void SetImageName(string imageName)
    {
        _imageName = imageName;
    }

    public string GetContentType()
    {
        return _contentType;
    }

    private void SetContentType(string contentType)
    {
        _contentType = contentType;
    }

    public byte[] GetBytes()
    {
        return _bytes;
    }

    public void WriteToPart(ImagePart imagePart)
    {
        // FileMode.Create replaces whatever the target part held.
        using (var stream = imagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            stream.Write(_bytes, 0, _bytes.Length);
        }
    }

    /// <summary>
    /// Checks content type, then the same array, then length, then each byte; arrays of equal
    /// length differing only at index 2 fail on that byte.
    /// </summary>
    public bool IsSameImage(EmbeddedImage other)
    {
        if (GetContentType() != other.GetContentType())
            return false;
        if (_bytes == other._bytes)
            return true;
        if (_bytes.LongLength != other._bytes.LongLength)
            return false;
        for (long i = 0; i < _bytes.LongLength; i++)
        {
            if (_bytes[i] != other._bytes[i])
                return false;
        }
        return true;
    }
}
