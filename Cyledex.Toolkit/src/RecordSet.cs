using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Represents a metafile as a list of records.
/// </summary>
internal sealed class RecordSet  
{
	/// <summary>
	/// Creates a new instance of the <see cref="RecordSet"/> class.
	/// </summary>
	/// <param name="width">Width of the image.</param>
	/// <param name="height">Height of the image.</param>
	public static RecordSet Create(Length2 width, Length2 height)
	{
		RecordSet drawing = new RecordSet();
		drawing.SetWidth(width);
		drawing.SetHeight(height);
		drawing.SetRecords(new List<EmfRecord>());
		return drawing;
	}
	
	Length2 _width;
	Length2 _height;
	/// <summary>
	/// Gets the width of the image.
	/// </summary>
	/// <returns>The width of the image.</returns>
	public Length2 GetWidth()
	{
		return _width;
	}

	/// <summary>
	/// Sets the width of the image.
	/// </summary>
	/// <param name="value">The width.</param>
	private void SetWidth(Length2 value)
	{
		_width = value;
	}
	/// <summary>
	/// Gets the height of the image.
	/// </summary>
	/// <returns>The height of the image.</returns>
	public Length2 GetHeight()
	{
		return _height;
	}

	/// <summary>
	/// Sets the height of the image.
	/// </summary>
	/// <param name="value">The height.</param>
	private void SetHeight(Length2 value)
	{
		_height = value;
	}
	List<EmfRecord> _records;

	/// <summary>
	/// Gets the first record, which is the header of the image.
	/// </summary>
	/// <returns>The header, or null if there are no records.</returns>
	public FileHeader GetFirstRecord()
	{
		// Null only before SetRecords has run, because Create and Load always assign a list.
		var records = GetRecords();
		if (records == null)
			return null;
		// Cast throws if the first record is not a FileHeader, so the first record must always be
		// the header.
		return records.Cast<FileHeader>().FirstOrDefault();
	}

	/// <summary>
	/// Gets the records of the image.
	/// </summary>
	/// <returns>The records.</returns>
	public List<EmfRecord> GetRecords()
	{
		return _records;
	}

	public void SetRecords(List<EmfRecord> records)
	{
		_records = records;
	}

	/// <summary>
	/// Gets the items held by all records that hold links.
	/// </summary>
	/// <returns>The items.</returns>
	internal BinaryRecord[] CollectItems()
	{
		// Only records that are LinkHolder contribute; the slices of each are flattened in record
		// order.
		return GetRecords().OfType<LinkHolder>().SelectMany(r => r.GetSlices()).ToArray();
	}

	public static RecordSet Load(Stream stream)
	{
		RecordSet drawing = new RecordSet();
		var record = drawing.LoadFromStream(stream);
		drawing.SetRecords(record);
		// The frame is read in hundredths of a millimetre, so a frame from 0 to 2100 gives a width
		// of 21 mm.
		drawing.SetWidth(Length2.FromMillimeters((drawing.GetFirstRecord().GetFrame().Right - drawing.GetFirstRecord().GetFrame().Left) / 100d));
		drawing.SetHeight(Length2.FromMillimeters((drawing.GetFirstRecord().GetFrame().Bottom - drawing.GetFirstRecord().GetFrame().Top) / 100d));
		return drawing;
	}

	private List<EmfRecord> LoadFromStream(Stream stream)
	{
		var result = new List<EmfRecord>();
		var binaryReader = new RecordReader(new BinaryReader(stream));
		// A do-while reads at least one record, even from a stream already at its end.
		do
		{
			var record = binaryReader.Read();
			result.Add(record);
		} while (binaryReader.GetStream().Position < binaryReader.GetStream().Length);
		return result;
	}

	/// <summary>
	/// Writes all the records to the stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public void Save(Stream stream)
	{
		// Header counts must be refreshed before writing, because the header is written first.
		RecalcDrawingFields();
		var binaryWriter = new RecordWriter(new BinaryWriter(stream));
		foreach (var r in GetRecords())
			binaryWriter.Write(r);
	}

	private void RecalcDrawingFields()
	{
		// The count starts at one and goes up by one per ExtendedRecord, so two extended records
		// give three.
		int cb = 0, numClustersUsed = 1;
		foreach (var r in GetRecords())
		{
			// cb is the sum of every record length, header included; an int can overflow past
			// about 2 GB.
			cb += (int)r.GetLength();
			if (r is ExtendedRecord)
				numClustersUsed++;
		}
		var header = GetFirstRecord();
		header.SetCb((uint)cb);
		header.SetCshapes((uint)GetRecords().Count);
		header.SetCspidCur((uint)numClustersUsed);
	}

	/// <summary>
	/// Gets the default size of an image.
	/// </summary>
	/// <param name="width">The default width.</param>
	/// <param name="height">The default height.</param>
	public static void GetDefaultSize(out double width, out double height)
	{
		width = 81.55179542691342;
		height = 81.64281305573809;
	}

	private RecordSet()
	{
	}
}
