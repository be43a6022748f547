/*
 * Copies an image part's content type and all of its bytes into memory when constructed, can write
 * those bytes into another image part, and compares two instances by content type and then byte by
 * byte. Relationship entries (part, id, type) are collected in the public Relations list through
 * AddRelation, and a separate part reference is held through GetPart and SetPart.
 */
using DocumentFormat.OpenXml.Packaging;
using System.IO;
using System.Collections.Generic;
using Cyledex.Utilities;

internal sealed class EmbeddedImage
{
    private string contentType;
    private byte[] data;
    private OpenXmlPart part;

    public List<RelationshipEntry> Relations = new List<RelationshipEntry>();

    public EmbeddedImage(ImagePart imagePart)
    {
        SetContentType(imagePart.ContentType);
        using (Stream stream = imagePart.GetStream(FileMode.Open, FileAccess.Read))
        {
            // Allocates a buffer for the whole part length and asks for exactly that many bytes in
            // one call.
            SetData(new byte[stream.Length]);
            StreamExtensions.ReadExactly(stream, GetData(), 0, (int)stream.Length);
        }
    }

    private string GetContentType()
    {
        return contentType;
    }

    private void SetContentType(string value)
    {
        contentType = value;
    }

    private byte[] GetData()
    {
        return data;
    }

    private void SetData(byte[] value)
    {
        data = value;
    }

    public OpenXmlPart GetPart()
    {
        return part;
    }

    public void SetPart(OpenXmlPart value)
    {
        part = value;
    }

    public void AddRelation(OpenXmlPart data, string local, string relName)
    {
        var entry = new RelationshipEntry();
        entry.SetPart(data);
        entry.SetRelationshipId(local);
        entry.SetRelationshipType(relName);
        Relations.Add(entry);
    }

    public void Save(ImagePart imagePart)
    {
        // FileMode.Create makes the stored bytes replace the target part's previous content.
        using (Stream stream = imagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            // GetUpperBound(0) + 1 equals the array length, so the whole buffer is written.
            stream.Write(GetData(), 0, GetData().GetUpperBound(0) + 1);
        }
    }

    /// <summary>
    /// Checks the cheap differences first: with equal content types but lengths 10 and 12 it
    /// returns false without scanning any bytes; otherwise it stops at the first differing byte.
    /// </summary>
    public bool IsSameAs(EmbeddedImage other)
    {
        if (GetContentType() != other.GetContentType())
        {
            return false;
        }
        if (GetData().GetLongLength(0) != other.GetData().GetLongLength(0))
        {
            return false;
        }
        long len = GetData().GetLongLength(0);
        byte[] v = GetData();
        byte[] v1 = other.GetData();
        for (long i = 0; i < len; i++)
        {
            if (v[i] != v1[i])
            {
                return false;
            }
        }

        return true;
    }
}
