/*
 * Holds a fixed table of named colours as public static read-only fields, each built by passing
 * one numeric literal to the Color constructor. The class has no methods. Callers read a field,
 * and the first time any field is touched the runtime runs every initializer in the order written.
 * All literals but one exceed int.MaxValue, so C# types them as uint, while the Transparent
 * literal fits in int and is typed int. The ComVisible attribute marks the class for COM interop.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Each field is built once, when the class is first used, and callers get that same shared
    /// value every time.
    /// </summary>
    [ComVisible(true)]
	public static class Colors
	{
        /// <summary>
        /// The list is sorted by name. Aqua and Cyan use the same number, and so do Fuchsia and
        /// Magenta, so each pair always holds equal colours.
        /// </summary>
        public static readonly Color AliceBlue = new Color(4293982463);
        /// <summary>
        /// These fields are static readonly rather than const because a value of a custom type such
        /// as Color cannot be a compile-time constant. As a result, callers in other assemblies
        /// read the current value at run time, so changing a number here takes effect for them
        /// without rebuilding them.
        /// </summary>
        public static readonly Color AntiqueWhite = new Color(4294634455);
        public static readonly Color Aqua = new Color(4278255615);
        public static readonly Color Aquamarine = new Color(4286578644);
        public static readonly Color Azure = new Color(4293984255);
        public static readonly Color Beige = new Color(4294309340);
        public static readonly Color Bisque = new Color(4294960324);
        /// <summary>
        /// Black holds 4278190080, the smallest literal in the table apart from Transparent. Every
        /// other entry is larger, down to Navy at 4278190208.
        /// </summary>
        public static readonly Color Black = new Color(4278190080);
        public static readonly Color BlanchedAlmond = new Color(4294962125);
        public static readonly Color Blue = new Color(4278190335);
        public static readonly Color BlueViolet = new Color(4287245282);
        public static readonly Color Brown = new Color(4289014314);
        public static readonly Color BurlyWood = new Color(4292786311);
        /// <summary>
        /// The runtime runs the type initializer once, under its own lock. Threads that first touch
        /// Colors at the same moment therefore all see every field already built, not a half-filled
        /// table.
        /// </summary>
        public static readonly Color CadetBlue = new Color(4284456608);
        public static readonly Color Chartreuse = new Color(4286578432);
        public static readonly Color Chocolate = new Color(4291979550);
        public static readonly Color Coral = new Color(4294934352);
        public static readonly Color CornflowerBlue = new Color(4284782061);
        public static readonly Color Cornsilk = new Color(4294965468);
        public static readonly Color Crimson = new Color(4292613180);
        public static readonly Color Cyan = new Color(4278255615);
        public static readonly Color DarkBlue = new Color(4278190219);
        public static readonly Color DarkCyan = new Color(4278225803);
        public static readonly Color DarkGoldenrod = new Color(4290283019);
        public static readonly Color DarkGray = new Color(4289309097);
        public static readonly Color DarkGreen = new Color(4278215680);
        public static readonly Color DarkKhaki = new Color(4290623339);
        public static readonly Color DarkMagenta = new Color(4287299723);
        /// <summary>
        /// If the Color constructor threw for any one literal, the whole type initializer would
        /// fail. Every later access to any field of this class, not only the failing entry, would
        /// then throw TypeInitializationException.
        /// </summary>
        public static readonly Color DarkOliveGreen = new Color(4283788079);
        public static readonly Color DarkOrange = new Color(4294937600);
        public static readonly Color DarkOrchid = new Color(4288230092);
        public static readonly Color DarkRed = new Color(4287299584);
        public static readonly Color DarkSalmon = new Color(4293498490);
        public static readonly Color DarkSeaGreen = new Color(4287609995);
        public static readonly Color DarkSlateBlue = new Color(4282924427);
        public static readonly Color DarkSlateGray = new Color(4281290575);
        public static readonly Color DarkTurquoise = new Color(4278243025);
        public static readonly Color DarkViolet = new Color(4287889619);
        public static readonly Color DeepPink = new Color(4294907027);
        public static readonly Color DeepSkyBlue = new Color(4278239231);
        public static readonly Color DimGray = new Color(4285098345);
        public static readonly Color DodgerBlue = new Color(4280193279);
        public static readonly Color Firebrick = new Color(4289864226);
        public static readonly Color FloralWhite = new Color(4294966000);
        public static readonly Color ForestGreen = new Color(4280453922);
        public static readonly Color Fuchsia = new Color(4294902015);
        public static readonly Color Gainsboro = new Color(4292664540);
        public static readonly Color GhostWhite = new Color(4294506751);
        public static readonly Color Gold = new Color(4294956800);
        public static readonly Color Goldenrod = new Color(4292519200);
        /// <summary>
        /// Gray holds a smaller number than DarkGray (4286611584 against 4289309097), so the
        /// numeric order of the entries does not follow their names.
        /// </summary>
        public static readonly Color Gray = new Color(4286611584);
        public static readonly Color Green = new Color(4278222848);
        public static readonly Color GreenYellow = new Color(4289593135);
        public static readonly Color Honeydew = new Color(4293984240);
        public static readonly Color HotPink = new Color(4294928820);
        public static readonly Color IndianRed = new Color(4291648604);
        public static readonly Color Indigo = new Color(4283105410);
        public static readonly Color Ivory = new Color(4294967280);
        public static readonly Color Khaki = new Color(4293977740);
        public static readonly Color Lavender = new Color(4293322490);
        public static readonly Color LavenderBlush = new Color(4294963445);
        public static readonly Color LawnGreen = new Color(4286381056);
        public static readonly Color LemonChiffon = new Color(4294965965);
        public static readonly Color LightBlue = new Color(4289583334);
        public static readonly Color LightCoral = new Color(4293951616);
        public static readonly Color LightCyan = new Color(4292935679);
        public static readonly Color LightGoldenrodYellow = new Color(4294638290);
        public static readonly Color LightGray = new Color(4292072403);
        public static readonly Color LightGreen = new Color(4287688336);
        public static readonly Color LightPink = new Color(4294948545);
        public static readonly Color LightSalmon = new Color(4294942842);
        public static readonly Color LightSeaGreen = new Color(4280332970);
        public static readonly Color LightSkyBlue = new Color(4287090426);
        public static readonly Color LightSlateGray = new Color(4286023833);
        public static readonly Color LightSteelBlue = new Color(4289774814);
        public static readonly Color LightYellow = new Color(4294967264);
        public static readonly Color Lime = new Color(4278255360);
        public static readonly Color LimeGreen = new Color(4281519410);
        public static readonly Color Linen = new Color(4294635750);
        public static readonly Color Magenta = new Color(4294902015);
        public static readonly Color Maroon = new Color(4286578688);
        public static readonly Color MediumAquamarine = new Color(4284927402);
        public static readonly Color MediumBlue = new Color(4278190285);
        public static readonly Color MediumOrchid = new Color(4290401747);
        public static readonly Color MediumPurple = new Color(4287852763);
        public static readonly Color MediumSeaGreen = new Color(4282168177);
        public static readonly Color MediumSlateBlue = new Color(4286277870);
        public static readonly Color MediumSpringGreen = new Color(4278254234);
        public static readonly Color MediumTurquoise = new Color(4282962380);
        public static readonly Color MediumVioletRed = new Color(4291237253);
        public static readonly Color MidnightBlue = new Color(4279834992);
        public static readonly Color MintCream = new Color(4294311930);
        public static readonly Color MistyRose = new Color(4294960353);
        public static readonly Color Moccasin = new Color(4294960309);
        public static readonly Color NavajoWhite = new Color(4294958765);
        public static readonly Color Navy = new Color(4278190208);
        public static readonly Color OldLace = new Color(4294833638);
        public static readonly Color Olive = new Color(4286611456);
        public static readonly Color OliveDrab = new Color(4285238819);
        public static readonly Color Orange = new Color(4294944000);
        public static readonly Color OrangeRed = new Color(4294919424);
        public static readonly Color Orchid = new Color(4292505814);
        public static readonly Color PaleGoldenrod = new Color(4293847210);
        public static readonly Color PaleGreen = new Color(4288215960);
        public static readonly Color PaleTurquoise = new Color(4289720046);
        public static readonly Color PaleVioletRed = new Color(4292571283);
        public static readonly Color PapayaWhip = new Color(4294963157);
        public static readonly Color PeachPuff = new Color(4294957753);
        public static readonly Color Peru = new Color(4291659071);
        public static readonly Color Pink = new Color(4294951115);
        public static readonly Color Plum = new Color(4292714717);
        public static readonly Color PowderBlue = new Color(4289781990);
        public static readonly Color Purple = new Color(4286578816);
        public static readonly Color Red = new Color(4294901760);
        public static readonly Color RosyBrown = new Color(4290547599);
        public static readonly Color RoyalBlue = new Color(4282477025);
        public static readonly Color SaddleBrown = new Color(4287317267);
        public static readonly Color Salmon = new Color(4294606962);
        public static readonly Color SandyBrown = new Color(4294222944);
        public static readonly Color SeaGreen = new Color(4281240407);
        public static readonly Color SeaShell = new Color(4294964718);
        public static readonly Color Sienna = new Color(4288696877);
        public static readonly Color Silver = new Color(4290822336);
        /// <summary>
        /// SkyBlue (4287090411) and LightSkyBlue (4287090426) differ by only 15, yet they are
        /// distinct values. Reading a field by the wrong name would give a nearby but different
        /// colour rather than an error.
        /// </summary>
        public static readonly Color SkyBlue = new Color(4287090411);
        public static readonly Color SlateBlue = new Color(4285160141);
        public static readonly Color SlateGray = new Color(4285563024);
        public static readonly Color Snow = new Color(4294966010);
        public static readonly Color SpringGreen = new Color(4278255487);
        public static readonly Color SteelBlue = new Color(4282811060);
        public static readonly Color Tan = new Color(4291998860);
        public static readonly Color Teal = new Color(4278222976);
        public static readonly Color Thistle = new Color(4292394968);
        public static readonly Color Tomato = new Color(4294927175);
        /// <summary>
        /// This is the only entry whose number is far below the rest. Editing it changes every
        /// place that relies on Transparent.
        /// </summary>
        public static readonly Color Transparent = new Color(16777215);
        /// <summary>
        /// If Color has a constructor that takes int, overload resolution picks it for Transparent
        /// alone, because every other literal, including this one, is typed uint.
        /// </summary>
        public static readonly Color Turquoise = new Color(4282441936);
        public static readonly Color Violet = new Color(4293821166);
        public static readonly Color Wheat = new Color(4294303411);
        /// <summary>
        /// 4294967295 is uint.MaxValue, the largest literal in the table. No entry can hold a
        /// higher number and still be typed uint.
        /// </summary>
        public static readonly Color White = new Color(4294967295);
        public static readonly Color WhiteSmoke = new Color(4294309365);
        public static readonly Color Yellow = new Color(4294967040);
        /// <summary>
        /// A new entry belongs in name order among these fields. Its position affects no other
        /// field's value, because no initializer here reads another field.
        /// </summary>
        public static readonly Color YellowGreen = new Color(4288335154);
	}
}
