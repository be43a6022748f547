/*
 * Keeps one static registry of the format properties that can be overridden, each with a code,
 * display name, type and kind. The static constructor builds each entry and passes it to Register,
 * which stamps the kind and appends it to a shared list. Callers then select entries by kind or
 * look one up by code, and never create instances, since the constructor is private. Two instances
 * are equal when their codes match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Word.AddIn.Model
{
    public class FormatProperty
    {
        /// <summary>
        /// Filled once by the static constructor. Its order is the registration order, which is the
        /// order GetFormatPropertiesFor returns.
        /// </summary>
        private static readonly List<FormatProperty> _formatProperties = new List<FormatProperty>();

        static FormatProperty()
        {
            // No entries are registered for ParagraphFormat, TableFormat or TableRowFormat, so a
            // query for only those kinds returns an empty list.
            Register(FormatPropertyKind.CharacterFormat, new[] { new FormatProperty(FormatPropertyCode.TextColor, "Text Color", FormatPropertyType.Any),
                                                         new FormatProperty(FormatPropertyCode.Bold, "Bold", FormatPropertyType.Any),
                                                         new FormatProperty(FormatPropertyCode.Italic, "Italic", FormatPropertyType.Any),
                                                         new FormatProperty(FormatPropertyCode.Underline, "Underline", FormatPropertyType.Any),
                                                         new FormatProperty(FormatPropertyCode.FontSize, "Font Size", FormatPropertyType.Any) });

            Register(FormatPropertyKind.TableCellFormat, new[] { new FormatProperty(FormatPropertyCode.TableCellBackgroundColor, "Background Color", FormatPropertyType.Any) });
            Register(FormatPropertyKind.TableColumnFormat, new[] { new FormatProperty(FormatPropertyCode.TableColumnVisible, "Visible", FormatPropertyType.Any) });
            Register(FormatPropertyKind.ShapeFormat, new[] { new FormatProperty(FormatPropertyCode.ShapeFillColor, "Fill Color", FormatPropertyType.Any),
                                                     new FormatProperty(FormatPropertyCode.ShapeOutlineColor, "Outline Color", FormatPropertyType.Any) });
        }

        private FormatProperty(FormatPropertyCode code, string name, FormatPropertyType propertyType = FormatPropertyType.Any)
        {
            Code = code;
            Name = name;
            PropertyType = propertyType;
        }

        /// <summary>
        /// Kind has a private setter, so it is set here and nowhere else.
        /// </summary>
        private static void Register(FormatPropertyKind kind, IEnumerable<FormatProperty> formatProperties)
        {
            foreach (var fp in formatProperties)
            {
                fp.Kind = kind;
            
                _formatProperties.Add(fp);
            }
        }

        public FormatPropertyKind Kind { get; private set; }
        public FormatPropertyCode Code { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Unlike the other properties this setter is public. The instance is the shared registry
        /// entry, so a change is seen by every holder of it.
        /// </summary>
        public FormatPropertyType PropertyType { get; set; }

        public string KindDescription
        {
            get
            {
                switch (Kind)
                {
                    case FormatPropertyKind.CharacterFormat:
                        return "Character properties";
                    case FormatPropertyKind.ParagraphFormat:
                        return "Paragraph properties";
                    case FormatPropertyKind.TableFormat:
                        return "Table properties";
                    case FormatPropertyKind.TableRowFormat:
                        return "Table Row properties";
                    case FormatPropertyKind.TableCellFormat:
                        return "Table Cell properties";
                    case FormatPropertyKind.TableColumnFormat:
                        return "Table Column properties";
                    case FormatPropertyKind.ShapeFormat:
                        return "Shape properties";
                    default:
                        // Kinds not listed above, including a value that combines several kinds,
                        // fall back to the enum's own name.
                        return Kind.ToString();
                }
            }
        }

        public static List<FormatProperty> GetFormatPropertiesFor(FormatPropertyKind kinds)
        {
            // An entry matches when its Kind shares at least one set bit with kinds, so a combined
            // value selects several kinds at once and a value of 0 returns an empty list.
            return _formatProperties.Where(fp => (fp.Kind & kinds) != 0).ToList();
        }

        public static FormatProperty TryGetFromCode(FormatPropertyCode code)
        {
            // Single throws InvalidOperationException when no entry, or more than one, has this
            // code, so the method never returns null.
            return _formatProperties.Single(fp => fp.Code == code);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FormatProperty))
                return false;

            // Equality depends only on Code; Kind, Name and PropertyType are ignored.
            return Code == ((FormatProperty)obj).Code;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
