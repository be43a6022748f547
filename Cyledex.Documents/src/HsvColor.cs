/*
 * Holds a color as hue, saturation and brightness, each scaled to 0–255 rather than degrees or
 * fractions, and converts it to and from the document model's RGB Color. Building from a Color or
 * calling SetFromRgb runs the RGB-to-HSV conversion and stores the three channels. ToRgb reads
 * them back through the getters and rebuilds a Color with the six-sector formula.
 */
using Cyledex.Documents.ObjectModel;

internal struct HsvColor
{
    /// <summary>
    /// Hue as written by ConvertFromRgb, on a 0–255 scale where 255 stands for a full 360 degree
    /// turn.
    /// </summary>
    private int h;
    private int s;
    private int l;
    public HsvColor(int h, int s, int l)
    {
        this.h = h;
        this.s = s;
        this.l = l;
    }
    public HsvColor(Color color)
    {
        // A struct constructor must assign every field before it can call an instance method, so
        // all three are zeroed before ConvertFromRgb overwrites them.
        h = s = l = 0;
        ConvertFromRgb(color);
    }
    public int GetHue()
    {
        return h;
    }
    public void SetHue(int value)
    {
        h = value;
    }
    public int GetSaturation()
    {
        return s;
    }
    public void SetSaturation(int value)
    {
        s = value;
    }
    public int GetBrightness()
    {
        return l;
    }
    public void SetBrightness(int value)
    {
        l = value;
    }
    public Color ToRgb()
    {
        return ConvertToRgb();
    }
    public void SetFromRgb(Color value)
    {
        ConvertFromRgb(value);
    }

    private void ConvertFromRgb(Color value)
    {
        double min;
        double max;            
        double delta;           
        // Channels are normalized to 0–1, so min, max and delta are fractions and max is directly
        // the brightness.
        double r = (double) value.R/(double) 255;
        double g = (double) value.G/(double) 255;
        double b = (double) value.B/(double) 255;           
        double h, s;                                        
        min = System.Math.Min(System.Math.Min(r, g), b);    //Min. value of RGB
        max = System.Math.Max(System.Math.Max(r, g), b);    //Max. value of RGB
        double delMax = max;
        delta = max - min;          //Delta RGB value

        // With no spread between channels, hue has no meaning, so hue and saturation are both
        // zero; max == 0 is black.
        if (max == 0 || delta == 0)                     // This is a gray, no chroma...
        {
            s = 0;                      //Saturation
            h = 0;                      //Hue
        }
        else
        {
            s = delta/max;

            // The largest channel picks a 120 degree region, and the other two set the offset
            // inside it. For pure red (255,0,0), max is 1, delta is 1, h is 0 and s is 1.
            if (r == max)
                h = 60*((g - b)/delta)%360; // Resulting color is between yellow and magenta
            else if (g == max)
                h = ((b - r)/delta)*60 + 120; // Resulting color is between cyan and yellow
            else
                h = ((r - g)/delta)*60 + 240; // Resulting color is between magenta and cyan
        }
        
        // The red branch gives negative degrees when blue exceeds green, because % keeps the sign,
        // so it is wrapped into 0–360.
        if (h < 0)
        {
            h += 360;
        }

        // Degrees and fractions are rescaled to 0–255 and truncated by the int cast, so pure red
        // stores 0, 255, 255.
        SetHue((int) (h/360*255));
        SetSaturation((int) (s*255));
        SetBrightness((int) (delMax*255));
    }

    private Color ConvertToRgb()
    {
        double r = 0;
        double g = 0;
        double b = 0;

        // A stored hue of 255 maps to 360 degrees, which % wraps to 0.
        double h = ((double)GetHue()/255*360) % 360;
        double saturation = (double) GetSaturation()/255;
        double luminance = (double) GetBrightness()/255;

        if (saturation == 0)
        {
            r = luminance;
            g = luminance;
            b = luminance;
        }
        else
        {
            // Hue is split into six 60 degree sectors. i picks the sector, f is the position
            // inside it, and p, q and t are the low, falling and rising levels. For hue 0,
            // saturation 1 and brightness 1, this gives i 0, f 0, p 0 and t 0, so the result is
            // (1,0,0).
            double hSector = h/60;
            int i = (int) System.Math.Floor(hSector);
            double f = hSector - i;
            double p = luminance*(1 - saturation);
            double q = luminance*(1 - saturation*f);
            double t = luminance*(1 - saturation*(1 - f));
            switch(i) 
            {
                case 0:
                {
                    r = luminance;
                    g = t;
                    b = p;
                    break;
                }
                case 1:
                {
                    r = q;
                    g = luminance;
                    b = p;
                    break;
                }
                case 2:
                {
                    r = p;
                    g = luminance;
                    b = t;
                    break;
                }
                case 3:
                {
                    r = p;
                    g = q;
                    b = luminance;
                    break;
                }
                case 4:
                {
                    r = t;
                    g = p;
                    b = luminance;
                    break;
                }
                case 5:
                {
                    r = luminance;
                    g = p;
                    b = q;
                    break;
                }
            }
        }

        // Fractions are scaled back to bytes by truncation, not rounding.
        return Color.FromRgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
    }

    public static bool operator !=(HsvColor a, HsvColor b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Two values are equal when all three stored channels match.
    /// </summary>
    public static bool operator ==(HsvColor a, HsvColor b)
    {
        return (a.GetHue() == b.GetHue()) && (a.GetBrightness() == b.GetBrightness()) && (a.GetSaturation() == b.GetSaturation());
    }

    public override bool Equals(object o)
    {
        return this == (HsvColor) o;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
