/// <summary>
/// String object whose text and StringFlags travel together. The encoding kind lives in the bits
/// under EncodingMask and the Unicode bit is separate, so SetEncoding and SetUnicode each rewrite
/// only their own bits. GetValue and GetLength treat a null value as empty, and SetValue stores
/// null as an empty string. ToBytes returns an empty array for null and otherwise uses
/// ColorFormatter's raw encoding, as FromBytes does the other way. ToString returns the stored
/// value as it is, and WriteObject writes a TextValue of value and flags between begin and end
/// markers.
/// </summary>
internal sealed class PdfString : DocumentPartNode
{
	private string value;
	private StringFlags flags;

	public PdfString()
	{
		flags = StringFlags.None;
	}
	public PdfString(ColorProfileHolder owner, string value) : base(owner)
	{
		this.value = value;
		flags = StringFlags.None;
	}

	public PdfString(string value, PdfEncodingKind encoding)
	{
		this.value = value;
		flags = (StringFlags)encoding;
	}

	internal PdfString(string value, StringFlags flags)
	{
		this.value = value;
		this.flags = flags;
	}

	public int GetLength()
	{
		return value?.Length ?? 0;
	}
	public PdfEncodingKind GetEncoding()
	{
		return (PdfEncodingKind)(flags & StringFlags.EncodingMask);
	}
	public void SetEncoding(PdfEncodingKind encoding)
	{
		flags = (flags & ~StringFlags.EncodingMask) | ((StringFlags)encoding & StringFlags.EncodingMask);
	}
	public bool IsUnicode()
	{
		return (flags & StringFlags.Unicode) != 0;
	}
	public void SetUnicode(bool unicode)
	{
		flags = unicode ? flags | StringFlags.Unicode : flags & ~StringFlags.Unicode;
	}
	public string GetValue()
	{
		return value ?? string.Empty;
	}
	public void SetValue(string value)
	{
		this.value = value ?? string.Empty;
	}
	internal byte[] ToBytes()
	{
		if (value != null)
		{
			return ColorFormatter.GetRawEncoding().GetBytes(value);
		}
		return new byte[0];
	}
	internal void FromBytes(byte[] bytes)
	{
		value = ColorFormatter.GetRawEncoding().GetString(bytes, 0, bytes.Length);
	}
	public override string ToString()
	{
		return value;
	}
	internal override void WriteObject(ObjectWriter writer)
	{
		writer.WriteBeginObject(this);
		writer.Write(new TextValue(value, flags));
		writer.WriteEndObject();
	}
}
