/*
 * Converts colour values to RGB or CMYK according to a target colour-space kind, and compares two
 * CMYK colours by their channels. The holder overload reads the target kind from the holder's
 * colour profile and then delegates to the kind overload.
 */
using System;
using Cyledex.Pdf.Drawing;

internal static class ColorConverter2
{
	public static ColorValue2 ToColorSpace(ColorSpaceKind target, ColorValue2 color)
	{
		// A colour is converted only when it is not already in the target space. Otherwise, and
		// for any other target kind, the same value comes back. Alpha is scaled by 255 and
		// truncated, so 0.5 becomes 127, while the channel getters are cast straight to int.
		if (target == ColorSpaceKind.Rgb && color.GetColorSpace() != XColorSpace.Rgb)
		{
			return ColorValue2.FromArgb((int)(color.GetAlpha() * 255d), (int)color.GetRed(), (int)color.GetGreen(), (int)color.GetBlue());
		}
		if (target == ColorSpaceKind.Cmyk && color.GetColorSpace() != XColorSpace.Cmyk)
		{
			return ColorValue2.FromAcmyk(color.GetAlpha(), color.GetCyan(), color.GetMagenta(), color.GetYellow(), color.GetBlack());
		}
		return color;
	}

	public static ColorValue2 ToColorSpace(ColorProfileHolder holder, ColorValue2 color)
	{
		if (holder == null)
		{
			throw new ArgumentNullException(ResourceStrings2.DecodeString(1197359787));
		}
		return ToColorSpace(holder.GetColorProfile().GetColorSpaceKind(), color);
	}

	public static bool AreCmykEqual(ColorValue2 first, ColorValue2 second)
	{
		// A colour that is not CMYK never compares equal, even to an identical colour. Alpha is
		// not compared.
		if (first.GetColorSpace() != XColorSpace.Cmyk || second.GetColorSpace() != XColorSpace.Cmyk)
		{
			return false;
		}
		return first.GetCyan() == second.GetCyan() && first.GetMagenta() == second.GetMagenta() && first.GetYellow() == second.GetYellow() && first.GetBlack() == second.GetBlack();
	}
}
