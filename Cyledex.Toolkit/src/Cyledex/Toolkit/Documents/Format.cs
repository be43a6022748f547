using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Base of the formats (character, paragraph, table, row, cell). A value is read through the
    /// owner's resolution chain: the format itself, then styles, then document defaults.
    /// </summary>
    [ComVisible(true)]
    public abstract class Format : DocumentObject
    {
        protected Format()
        {
        }

        internal abstract object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context);

        /// <summary>
        /// The effective value of a property (or of the nested property alternativeProperty inside
        /// it). A value set nowhere whose key makes one (the font names) is made and kept on this
        /// format, as GetValue does, so what is set through it stays.
        /// </summary>
        internal object GetEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            return ResolveEffectiveValue(property, alternativeProperty, context)
                ?? (alternativeProperty == null && property.GetGetter() != null ? GetValue(property) : null);
        }

        /// <summary>
        /// True when the format sets the property (and, with a nested property, when the set value
        /// also sets that one); result then holds the value.
        /// </summary>
        internal static bool TryGetFormatValue<TFormat>(TFormat format, FormatOverride property, FormatOverride alternativeProperty, ref object result)
            where TFormat : Format
        {
            if (format == null || !format.TryGetValue2(property, out object value))
                return false;
            if (alternativeProperty == null)
            {
                result = value;
                return true;
            }
            if (value is DocumentObject nested && nested.TryGetValue2(alternativeProperty, out object nestedValue))
            {
                result = nestedValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the style and its base styles; the first style whose format (held under formatKey)
        /// sets the property gives the result.
        /// </summary>
        internal static bool TryGetStyleFormatValue<TStyle, TFormat>(TStyle style, FormatOverride formatKey, FormatOverride property, FormatOverride alternativeProperty, ref object result)
            where TStyle : Style
            where TFormat : Format
        {
            for (Style current = style; current != null; current = current.BaseStyle)
            {
                if (current.TryGetValue2(formatKey, out object format) && TryGetFormatValue(format as TFormat, property, alternativeProperty, ref result))
                    return true;
            }
            return false;
        }
    }
}
