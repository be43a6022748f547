/*
 * Format is the base for formatting property bags, which hold either values set locally or a
 * snapshot of fully resolved values. In normal mode, reading a value goes through each subclass's
 * ResolveProperty. The static helpers FindInheritedValue and TryResolveFormat walk a style's base
 * chain looking for a set value, optionally one level inside a composite property, and add extra
 * lookups for paragraph styles. CreateResolvedFormat builds a snapshot: a new format in format
 * mode, filled by resolving every registered property against an owner of the matching element
 * kind. Once _formatMode is set, reads return the stored values directly and ClearFormatting
 * throws.
 */
using System;
using System.Collections.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Abstract base class for all formatting properties.
    /// </summary>
    public abstract class Format : DocumentObject
    {
        /// <summary>
        /// Set only by CreateResolvedFormat, on the instance it creates; when true the instance
        /// holds already-resolved values rather than locally set ones.
        /// </summary>
        bool _formatMode;

        /// <summary>
        /// Each format kind computes the effective value of a property here, with an optional
        /// nested property inside it and optional context flags; GetCharacterValue passes null for
        /// both.
        /// </summary>
        internal abstract object ResolveProperty(FormatContext property, FormatContext nestedProperty, ContextFlags? flags);

        /// <summary>
        /// Initializes a new <see cref="Format"/> instance.
        /// </summary>
        protected Format()
        {
        }

        /// <summary>
        /// Gets the <see cref="Style"/> that contains this <see cref="Format"/>.
        /// </summary>
        public Style OwnerStyle
        {
            // The as-cast yields null when there is no parent or the parent is not a Style, as
            // when the format belongs to an element.
            get { return GetParent() as Style; }
        }

        /// <summary>
        /// Gets the <see cref="Element"/> that contains this <see cref="Format"/>.
        /// </summary>
        public Element OwnerElement
        {
            // Null when there is no parent or the parent is not an Element.
            get { return GetParent() as Element; }
        }

        internal T GetCharacterValue<T>(PropertyKey<T> property, CharacterFormatResolveMode characterFormatResolveMode)
        {
            // A snapshot already holds final values, so resolving again is skipped and the stored
            // value is returned as is.
            if (_formatMode)
            {
                return GetValue(property);
            }

            // The unboxing cast needs a boxed T; a null result throws when T is a non-nullable
            // value type.
            return (T)ResolveProperty(property, null, null);
        }

        /// <summary>
        /// Gets the property value by iterating through style hierarchy to find an outline value.
        /// </summary>
        internal static object FindInheritedValue<TStyle, TFormat>(TStyle style, PropertyKey<TFormat> idProperty, FormatContext valueChainProperty, FormatContext nestedValueChainProperty)
            where TStyle : Style
            where TFormat : Format
        {
            // The first style in the chain with a usable value wins, so a derived style overrides
            // its bases. Null is returned both when no style sets the value and when the first
            // match stores null.
            while (style != null)
            {
                TFormat format;
                if (style.TryGetValue(idProperty, out format))
                {
                    object ret;
                    if (Format.TryResolveFormat(format, valueChainProperty, nestedValueChainProperty, out ret))
                    {
                        return ret;
                    }

                    //special case for ParagraphFormat or CharacterFormat inside ParagraphStyle
                    if (style is ParagraphStyle)
                    {
                        ParagraphStyle paragraphStyle = style as ParagraphStyle;
                        // When a paragraph style's format points to a list level, that level's own
                        // paragraph format is tried before moving to the base style. This step is
                        // skipped when the requested property is the list level itself.
                        if (format is ParagraphFormat && format.HasValue(ParagraphFormat.ListLevelProperty) && valueChainProperty != ParagraphFormat.ListLevelProperty)
                        {
                            ListLevel listLevel = format.GetValue(ParagraphFormat.ListLevelProperty);
                            if (listLevel != null)
                            {
                                ParagraphFormat paragraphFormat = listLevel.ParagraphFormat;
                                if (paragraphFormat != null && TryResolveFormat(paragraphFormat, valueChainProperty, nestedValueChainProperty, out ret))
                                {
                                    return ret;
                                }
                            }
                        }

                        CharacterFormat characterFormat;
                        // For a character format on a paragraph style, the style's character
                        // format property is tried as one more source.
                        if (format is CharacterFormat && paragraphStyle.TryGetValue(ParagraphStyle.CharacterFormatProperty, out characterFormat))
                        {
                            if (TryResolveFormat(characterFormat, valueChainProperty, nestedValueChainProperty, out ret))
                            {
                                return ret;
                            }
                        }
                    }
                }

                // Every base style in the chain must be a TStyle; a base of another style type
                // makes this cast throw InvalidCastException.
                style = (TStyle)style.BaseStyle;
            }

            return null;
        }

        internal static bool TryResolveFormat<TFormat>(TFormat format, FormatContext valueChainProperty, FormatContext nestedValueChainProperty, out object ret)
            where TFormat : Format
        {
            // Each step is gated by HasValue, so a property with no value on this object counts as
            // not found and the caller keeps searching.
            if (format.HasValue(valueChainProperty))
            {
                ret = format.GetObjectValue(valueChainProperty);
                // Example: for a composite property with a nested property inside it, the
                // composite object must itself have the nested value; if the composite is set but
                // the nested value is not, the result is false with ret null.
                if (nestedValueChainProperty == null)
                {
                    // Without a nested property the value is returned as stored, even when it is
                    // null.
                    return true;
                }
                else if (ret != null && ((DocumentObject)ret).HasValue(nestedValueChainProperty))
                {
                    // The outer value must be a DocumentObject whenever a nested property is
                    // given, or this cast throws.
                    ret = ((DocumentObject)ret).GetObjectValue(nestedValueChainProperty);
                    return true;
                }
                else
                {
                    ret = null;
                    return false;
                }
            }
            else
            {
                ret = null;
                return false;
            }
        }

        internal static TFormat CreateResolvedFormat<TFormat>(DocumentObject owner, CharacterFormatResolveMode characterFormatResolveMode) where TFormat : Format, new()
        {
            TFormat format = new TFormat();
            format._formatMode = true;
            // Every property registered for TFormat is resolved and written into the snapshot in
            // turn; if any branch throws, no format is returned.
            ReadOnlyCollection<FormatContext> dependencyProperties = GetProperties<TFormat>();
            Type formatType = typeof(TFormat);
            for (int i = 0; i < dependencyProperties.Count; i++)
            {
                object pv;
                if (dependencyProperties[i].GetKind() == PropertyKind.CompositeFormatProperty)
                {
                    // Composite properties get a nested object built for the same owner, always
                    // created in Normal mode, whatever mode the caller passed.
                    pv = CompositeFormatPropertyObject.CreateInstance(formatType, dependencyProperties[i].GetPropertyType(), owner, CharacterFormatResolveMode.Normal);
                }
                else if (formatType == typeof(CharacterFormat))
                {
                    // Format kinds are matched by exact type, so a class derived from a listed
                    // format falls through to the final else and throws. For a Run owner the mode
                    // argument is not consulted.
                    if (owner is Run)
                    {
                        pv = CharacterFormat.ResolveRunFormatFull((Run)owner, dependencyProperties[i], null, null);
                    }
                    else if (owner is Paragraph)
                    {
                        // Resolving for a paragraph owner accepts only the ParagraphMark and
                        // Bullet modes. Normal and any other mode throw.
                        switch (characterFormatResolveMode)
                        {
                            case CharacterFormatResolveMode.ParagraphMark:
                                pv = CharacterFormat.ResolveParagraphFormatWith((Paragraph)owner, dependencyProperties[i], null, ContextFlags.FromResolveMode(characterFormatResolveMode));
                                break;
                            case CharacterFormatResolveMode.Bullet:
                                pv = CharacterFormat.ResolveListOrParagraphFormat((Paragraph)owner, dependencyProperties[i], null, ContextFlags.FromResolveMode(characterFormatResolveMode));
                                break;
                            default:
                                throw new Exception(String.Format("{0}2 is not supported.", typeof(CharacterFormatResolveMode), characterFormatResolveMode));
                        }
                    }
                    else
                    {
                        throw new Exception(String.Format("Cannot resolve value for {0} properties on object of type {1}.", formatType.Name, owner.GetType().Name));
                    }
                }
                else if (formatType == typeof(ParagraphFormat))
                {
                    // Each remaining format kind requires its own element type as owner: a
                    // Paragraph, Table, TableRow or TableCell; any other owner throws.
                    if (owner is Paragraph)
                    {
                        pv = ParagraphFormat.ResolveParagraphValue((Paragraph)owner, dependencyProperties[i], null, null);
                    }
                    else
                    {
                        throw new Exception(String.Format("{0}2 is not supported.", formatType.Name, owner.GetType().Name));
                    }
                }
                else if (formatType == typeof(TableFormat))
                {
                    if (owner is Table)
                    {
                        pv = TableFormat.ResolveTableFormatWithStyles((Table)owner, dependencyProperties[i], null, null);
                    }
                    else
                    {
                        throw new Exception(String.Format("{0}2 is not supported.", formatType.Name, owner.GetType().Name));
                    }
                }
                else if (formatType == typeof(TableRowFormat))
                {
                    if (owner is TableRow)
                    {
                        pv = TableRowFormat.ResolveRowValue((TableRow)owner, dependencyProperties[i], null, null);
                    }
                    else
                    {
                        throw new Exception(String.Format("{0}2 is not supported.", formatType.Name, owner.GetType().Name));
                    }
                }
                else if (formatType == typeof(TableCellFormat))
                {
                    if (owner is TableCell)
                    {
                        pv = TableCellFormat.ResolvePropertyValue((TableCell)owner, dependencyProperties[i], null, null);
                    }
                    else
                    {
                        throw new Exception(String.Format("{0}2 is not supported.", formatType.Name, owner.GetType().Name));
                    }
                }
                else
                {
                    throw new Exception(String.Format("{0}-typed formats are not supported for this operation.", formatType.Name));
                }

                // GetCharacterValue reads this stored value back directly, because the snapshot is
                // in format mode.
                format.SetValue(dependencyProperties[i], pv);
            }

            return format;
        }

        /// <summary>
        /// Clears the formatting values specified by this <see cref="Format"/>.
        /// </summary>
        /// <remarks>
        /// This method effectively resets to their default or inherited values all properties in this <see cref="Format"/>.
        /// </remarks>
        public void ClearFormatting()
        {
            if (_formatMode)
            {
                throw new Exception("Formatting mode does not allow this operation.");
            }
            else
            {
                // Properties are looked up by the runtime type, so the ones registered for the
                // concrete subclass are reset as well.
                ReadOnlyCollection<FormatContext> props = GetProperties(this.GetType());
                for (int i = 0; i < props.Count; i++)
                {
                    this.ResetValue(props[i]);
                }
            }
        }
    }
}
