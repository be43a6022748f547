/*
 * Holds small helpers and plain data holders: two integer routines, a record of readonly fields, a
 * mutable state holder with get and set pairs, and a set of XML names built in one namespace.
 */
using System;

internal static class NumericHelpers
{
	/// <summary>
	/// Needs at least three elements, since fewer throw IndexOutOfRangeException, and any element
	/// after the third is ignored.
	/// </summary>
	public static int SumThree(int[] offsets)
	{
		return offsets[0] + offsets[1] + offsets[2];
	}

	/// <summary>
	/// Reads length bytes starting at offset as an unsigned big-endian number, shifting the running
	/// total one byte left at each step: the bytes 0x01, 0x02 give 1 * 256 + 2 = 258. A length of 0
	/// returns 0.
	/// </summary>
	public static uint ReadBigEndian(byte[] value, int offset, int length)
	{
		uint num = 0U;
		for (int i = 0; i < length; i++)
		{
			num *= 256U;
			num += (uint)value[offset + i];
		}
		return num;
	}
}

internal sealed class ItemRecord
{
	public readonly string Id;
	public readonly ItemDescriptor Descriptor;
	public readonly int Index;
	public readonly ItemSource Source;
	public readonly string Label;
	public readonly string Path;

	/// <summary>
	/// Stores each argument unchanged in its readonly field, so the record cannot change after
	/// construction.
	/// </summary>
	internal ItemRecord(string name, ItemDescriptor info, int rId, string fontFamilyName, ItemSource fontWeight, string fontStyle)
	{
		this.Id = name;
		this.Descriptor = info;
		this.Index = rId;
		this.Label = fontFamilyName;
		this.Source = fontWeight;
		this.Path = fontStyle;
	}
}

/// <summary>
/// Holds five values with no checks: each setter stores its argument as given, and a new instance
/// starts with false, zeros and a null style.
/// </summary>
internal sealed class ReaderState
{
	private bool enabled;
	private int depth;
	private int count;
	private int offset;
	private TextStyle style;

	public ReaderState()
	{
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public int GetDepth()
	{
		return this.depth;
	}

	public void SetDepth(int value)
	{
		this.depth = value;
	}

	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int value)
	{
		this.count = value;
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(int value)
	{
		this.offset = value;
	}

	public TextStyle GetStyle()
	{
		return this.style;
	}

	public void SetStyle(TextStyle value)
	{
		this.style = value;
	}
}

/// <summary>
/// Every name shares one namespace and differs only in its local name, so an element with the same
/// local name in another namespace does not match these names.
/// </summary>
internal static class XmlNames3
{
	public static System.Xml.Linq.XNamespace Namespace = "http://cyledex.com/reportmill/report/2010";
	public static System.Xml.Linq.XName ShapeNameElement = XmlNames3.Namespace + "context";
	public static System.Xml.Linq.XName ShapeIdAttribute = XmlNames3.Namespace + "list";
	public static System.Xml.Linq.XName GroupElement = XmlNames3.Namespace + "if";
	public static System.Xml.Linq.XName ChildElement = XmlNames3.Namespace + "keep";
	public static System.Xml.Linq.XName TextElement = XmlNames3.Namespace + "group";
	public static System.Xml.Linq.XName ValueAttribute = XmlNames3.Namespace + "hyperlink";
}
