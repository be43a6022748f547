/*
 * Holds a color as four floats, normally 0 to 1 when built from a byte Color, and converts between
 * byte colors, HSL and linear-light sRGB. ToHsl and FromHsl are a matched pair whose hue is in
 * sixths of a turn, not degrees. ScaleLightness and BlendWithWhite decode to linear light with
 * ToLinear, work there, then re-encode with ToSrgb, while ScaleSaturation and ChangeLuminance work
 * on the stored values directly. Alpha is carried through every conversion unchanged.
 */
using Cyledex.Toolkit.Documents;
using System;

internal struct FloatColor
{
    private float alpha;
    private float red;
    private float green;
    private float blue;

    internal FloatColor(float alpha, float red, float green, float blue)
    {
        this.alpha = alpha;
        this.red = red;
        this.green = green;
        this.blue = blue;
    }

    internal FloatColor(Color rgb)
    {
        // Each byte channel maps into 0 to 1, e.g. 255 gives 1 and 128 gives about 0.502.
        this.alpha = rgb.A / 255f;
        this.red = rgb.R / 255f;
        this.green = rgb.G / 255f;
        this.blue = rgb.B / 255f;
    }

    public float GetAlpha() { return this.alpha; }

    public float GetRed() { return this.red; }

    public float GetGreen() { return this.green; }

    public float GetBlue() { return this.blue; }


    public Color ToColor()
    {
        // The casts drop the fraction rather than round, so a channel of 0.5 gives 127 (127.5
        // truncated), not 128.
        return Color.FromArgb((byte)(this.alpha * 255), (byte)(this.red * 255), (byte)(this.green * 255), (byte)(this.blue * 255));
    }

    internal void ToHsl(out float hue, out float saturation, out float luminance)
    {

        float maxColor, minColor;
        float red = this.red;
        float green = this.green;
        float blue = this.blue;
        minColor = Math.Min(Math.Min(red, green), blue);
        maxColor = Math.Max(Math.Max(red, green), blue);
        var delta = maxColor - minColor;

        hue = 0;
        saturation = 0;
        // Luminance is the midpoint of the largest and smallest channel, e.g. (1, 0, 0) gives 0.5.
        luminance = (float)((maxColor + minColor) / 2f);

        // A gray, where max equals min, keeps hue and saturation at 0 and avoids dividing by a
        // zero delta below.
        if (delta != 0)
        {
            if (luminance < 0.5f)
            {
                saturation = (float)(delta / (maxColor + minColor));
            }
            else
            {
                saturation = (float)(delta / (2f - maxColor - minColor));
            }

            // Hue comes out in sextants: red as max gives -1 to 1, green 1 to 3, blue 3 to 5, and
            // a tie goes to the earliest branch. Pure red (1, 0, 0) gives hue 0, saturation 1,
            // luminance 0.5.
            if (red == maxColor)
            {
                hue = (green - blue) / delta;
            }
            else if (green == maxColor)
            {
                hue = 2 + (blue - red) / delta;
            }
            else if (blue == maxColor)
            {
                hue = 4 + (red - green) / delta;
            }
        }
    }

    internal static FloatColor FromHsl(float alpha, float hue, float saturation, float luminance)
    {
        // Zero saturation ignores hue and returns a gray whose three channels all equal the
        // luminance.
        if (saturation == 0f)
        {
            var level = luminance;
            return new FloatColor(alpha, level, level, level);
        }

        // Turns ToHsl's sextant hue into a fraction of a turn, so -1 to 5 becomes -1/6 to 5/6;
        // NormalizeHue wraps the negatives.
        var v3 = hue / 6f;
        float tb;
        if (luminance < 0.5f)
        {
            tb = luminance * (1 + saturation);
        }
        else
        {
            tb = luminance + saturation - luminance * saturation;
        }

        // ta and tb are the lowest and highest channel values the color can take; for pure red
        // (luminance 0.5, saturation 1) tb is 1 and ta is 0.
        var ta = 2 * luminance - tb;

        // Red, green and blue sample the hue at +1/3, 0 and -1/3. For hue 0 that is 1/3, 0 and 2/3
        // after wrapping, giving 1, 0, 0 back.
        var t1 = v3 + 1f / 3f;
        var tg = v3;
        var t3 = v3 - 1f / 3f;

        t1 = NormalizeHue(t1, ta, tb);
        tg = NormalizeHue(tg, ta, tb);
        var t3N = NormalizeHue(t3, ta, tb);

        var red = t1;
        var green = tg;
        var blue = t3N;

        return new FloatColor(alpha, red, green, blue);
    }

    /// <summary>
    /// Wraps t into 0 to 1 by a single step, then reads a piecewise curve: rising from v1 to v2
    /// over the first sixth, flat at v2 up to one half, falling back to v1 by two thirds, then v1.
    /// </summary>
    static float NormalizeHue(float t, float v1, float v2)
    {
        if (t < 0)
        {
            t++;
        }

        if (t > 1)
        {
            t--;
        }

        if ((6 * t) < 1)
        {
            return v1 + (v2 - v1) * 6f * t;
        }
        else if ((2f * t) < 1)
        {
            return v2;
        }
        else if ((3f * t) < 2f)
        {
            return v1 + (v2 - v1) * (2f / 3f - t) * 6f;
        }
        return v1;
    }

    /// <summary>
    /// Rounds half away from zero before the cast: 1.5 gives 2, 2.4 gives 2, -0.3 gives 0.
    /// </summary>
    byte Normalize(float value)
    {
        if (value > 0)
        {
            return (byte)(value + 0.5);
        }

        if (value < 0)
        {
            return (byte)(value - 0.5);
        }

        return (byte)(value);
    }

    public FloatColor ToLinear()
    {
        return new FloatColor(this.alpha, Gammatolinear(this.red), Gammatolinear(this.green), Gammatolinear(this.blue));
    }

    /// <summary>
    /// Standard sRGB decoding: values up to 0.04045 are divided by 12.92, others use the 2.4 power
    /// curve, so 0.5 becomes about 0.214.
    /// </summary>
    float Gammatolinear(float v)
    {
        var vv = v;
        float result;
        if (vv <= 0.04045)
        {
            result = vv / 12.92f;
        }
        else
        {
            result = (float)Math.Pow((vv + 0.055) / 1.055, 2.4);
        }

        return result;
    }

    public FloatColor ToSrgb()
    {
        return new FloatColor(this.alpha, Lineartogamma(this.red), Lineartogamma(this.green), Lineartogamma(this.blue));
    }

    /// <summary>
    /// Inverse of Gammatolinear: up to 0.0031308 the value is multiplied by 12.92, otherwise the
    /// 1/2.4 power curve applies, so 0.214 returns to about 0.5.
    /// </summary>
    float Lineartogamma(float v)
    {
        var vv = v;
        float result;
        if (vv <= 0.0031308)
        {
            result = vv * 12.92f;
        }
        else
        {
            result = 1.055f * (float)Math.Pow(vv, 1.0 / 2.4) - 0.055f;
        }

        return result;
    }

    /// <summary>
    /// Builds HSL from the linear channels, multiplies only the luminance and re-encodes; the
    /// scaled luminance is passed on as is, with no upper limit.
    /// </summary>
    internal FloatColor ScaleLightness(float level)
    {
        FloatColor linear = this.ToLinear();
        float hue, saturation, luminance;
        linear.ToHsl(out hue, out saturation, out luminance);

        luminance *= level;

        FloatColor res = FromHsl(linear.GetAlpha(), hue, saturation, luminance);

        return res.ToSrgb();
    }

    /// <summary>
    /// Moves each linear channel toward 1 by (1 - level): level 1 keeps the color, level 0 gives
    /// white, and a channel of 0.2 at level 0.5 becomes 0.6 before re-encoding.
    /// </summary>
    internal FloatColor BlendWithWhite(float level)
    {
        FloatColor linear = this.ToLinear();
        float factor = 1 - level;

        FloatColor res = new FloatColor(linear.GetAlpha(),
            (1 - linear.GetRed()) * factor + linear.GetRed(),
            (1 - linear.GetGreen()) * factor + linear.GetGreen(),
            (1 - linear.GetBlue()) * factor + linear.GetBlue());

        return res.ToSrgb();
    }

    /// <summary>
    /// Works on the stored values, not linear ones; saturation is capped at 1 but not limited from
    /// below.
    /// </summary>
    private FloatColor ScaleSaturation(float level)
    {
        float hue, saturation, luminance;
        ToHsl(out hue, out saturation, out luminance);

        saturation *= level;
        if (saturation > 1f)
        {
            saturation = 1f;
        }

        return FromHsl(this.GetAlpha(), hue, saturation, luminance);
    }

    /// <summary>
    /// New luminance is luminance × factor + offset, e.g. 0.4 × 1.5 + 0.1 gives 0.7, with no limit
    /// applied.
    /// </summary>
    private FloatColor ChangeLuminance(float luminanceFactor, float luminanceOffset)
    {
        float hue, saturation, luminance;
        ToHsl(out hue, out saturation, out luminance);

        luminance = luminance * luminanceFactor + luminanceOffset;

        return FromHsl(this.GetAlpha(), hue, saturation, luminance);
    }
}
