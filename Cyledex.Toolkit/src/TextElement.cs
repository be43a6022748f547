/*
 * Text section whose title can be set locally: a stored non-null title wins, and otherwise the
 * base GetTitleCore value is used. GetTitleOrDefault, GetTitleCore and GetTitle give the same
 * result, and SetTitleValue stores through SetTitle.
 */
using System;

internal sealed class TextElement : Section2
{
	private string title;

	internal TextElement(Document2 document, int index)
		: base(XmlNodeKind.Text, document, index)
	{

	}

	[System.Runtime.CompilerServices.SpecialName]
	public override String GetTitleOrDefault()
	{
		return GetTitle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetTitleValue(string value)
	{
		SetTitle(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override String GetTitleCore()
	{
		if (title != null)
		{
			return title;
		}
		return base.GetTitleCore();
	}

	public string GetTitle()
	{
		if (title != null)
		{
			return title;
		}
		return base.GetTitleCore();
	}

	public void SetTitle(string value)
	{
		// Setting null restores the base fallback, since every getter checks for null first.
		title = value;
	}
}
