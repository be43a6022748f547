/*
 * Double value object; ToString applies a resource format string under invariant culture, and
 * WriteObject passes the whole object to writer.Write.
 */
using System.Globalization;

internal sealed class NumberValue2 : WriteableBase
{
	private readonly double value;

	public NumberValue2()
	{
	}

	public NumberValue2(double value)
	{
		this.value = value;
	}

	public double Value()
	{
		return value;
	}

	public override string ToString()
	{
		return value.ToString(ResourceStrings2.GetString(1197359846), CultureInfo.InvariantCulture);
	}

	internal override void WriteObject(ObjectWriter writer)
	{
		writer.Write(this);
	}
}
