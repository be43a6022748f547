/*
 * Splits indices at 10000: indices below it get one resource suffix and keep their value, and
 * indices from 10000 up get another suffix and are shifted down.
 */
using System.Text;

internal sealed class LabelWordWrapper : WordWrapperBase
{
	internal LabelWordWrapper(RenderContext context) : base(context)
	{
	}

	protected override void AppendSuffix(StringBuilder builder, int index)
	{
		if (index < 10000)
		{
			builder.Append(ResourceStrings2.GetString(1197398709));
			return;
		}
		builder.Append(ResourceStrings2.GetString(1197398662));
	}

	protected override int MapIndex(int index)
	{
		if (index < 10000)
		{
			return index;
		}
		// For example, 10003 maps to 3, and 9999 stays 9999.
		return index - 10000;
	}
}
