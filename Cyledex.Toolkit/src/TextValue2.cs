/// <summary>
/// Text token built with FieldFlags.Text, exposing the base text accessors under other names.
/// </summary>
internal sealed class TextValue2 : Token
{
	internal TextValue2(FieldData data)
		: base(data, FieldFlags.Text)
	{
	}

	public string GetText2()
	{
		return GetText();
	}

	public void SetText2(string text)
	{
		SetText(text);
	}
}
