/*
 * Builds the display text by having the content append itself to a new StringBuilder with digits
 * set to 5.
 */
using System.Text;

internal sealed class CodeLabel : BarcodeBase2
{
	private static int digits = 5;

	internal CodeLabel(RenderContext context)
		: base(context)
	{
	}

	public override string ToDisplayString()
	{
		StringBuilder sb = new StringBuilder();
		return GetContent().AppendTo(sb, digits);
	}
}
