/*
 * Int value object that is 0 when built without a value; ToString uses invariant culture so the
 * text never depends on locale, and WriteObject emits the value between WriteStart and WriteEnd.
 */
using System.Globalization;

internal sealed class IntegerElement : ObjectBase
{
	private readonly int value;

	public IntegerElement()
	{
	}

	public IntegerElement(int value)
	{
		this.value = value;
	}

	public IntegerElement(ColorProfileHolder holder, int value)
		: base(holder)
	{
		this.value = value;
	}

	public int Value()
	{
		return value;
	}

	public override string ToString()
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal override void WriteObject(ObjectWriter writer)
	{
		writer.WriteStart(this);
		writer.Write(value);
		writer.WriteEnd();
	}
}
