/*
 * Wraps a DateTime as a content item, parsed from text with DateTime.MinValue as the fallback.
 */
using System.Diagnostics.CodeAnalysis;
using System;


internal sealed class DateTimeObject : ContentItem
{
	private DateTime value;

	public DateTimeObject()
	{
	}

	public DateTimeObject(string text)
	{
		value = DateParser.Parse(text, DateTime.MinValue);
	}

	public DateTimeObject(DateTime value)
	{
		this.value = value;
	}

	public DateTime GetValue()
	{
		return value;
	}

	public override String ToString()
	{
		// Formats the value with one resource pattern and turns every colon into an apostrophe,
		// then merges value and that text into a second pattern, which WriteObject writes raw.
		var offset = value.ToString(ResourceStrings2.GetString(1197359117)).Replace(':', '\'');
		return String.Format(ResourceStrings2.GetString(1197359131), value, offset);
	}
	
	internal override void WriteObject(ObjectWriter writer)
	{
		writer.WriteRaw(ToString());
	}
}
