using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// An element that holds child elements (paragraph, table, row, cell); supportedElements limits
    /// which element types the collection accepts.
    /// </summary>
    public abstract class CompositeElement : Element
    {
        private ElementCollection elements;

        internal CompositeElement(HashSet<Type> supportedElements)
        {
            elements = new ElementCollection(this, supportedElements);
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        public ElementCollection Elements
        {
            get { return elements; }
        }

        internal ReadOnlyCollection<T> PerformGammaSearch<T>(HashSet<Type> supportedElements) where T : Element
        {
            return new ReadOnlyCollection<T>(elements.Where(e => supportedElements.Contains(e.GetType())).OfType<T>().ToList());
        }

        internal override void OnCreateCopy(DocumentObject dest, CloneContext context)
        {
            base.OnCreateCopy(dest, context);
            ((CompositeElement)dest).elements = elements.CloneElements(dest, context);
        }
    }

    /// <summary>
    /// A group of format sub-properties (borders, padding, font) held by a format. Each side is
    /// read through the owning format's resolution chain, so unset sides inherit one by one.
    /// </summary>
    public abstract class CompositeFormatPropertyObject : DocumentObject
    {
        /// <summary>
        /// The property of the owning format that holds this object.
        /// </summary>
        internal abstract FormatContext GetFormatGroup();

        internal T GetFormatValue<T>(PropertyKey<T> property)
        {
            Format owner = GetParent() as Format;
            if (owner == null || HasValue(property))
                return GetValue(property);
            return (T)owner.ResolveProperty(GetFormatGroup(), property, null);
        }

        internal static object CreateInstance(Type formatType, Type propertyType, DocumentObject owner, CharacterFormatResolveMode mode)
        {
            var result = (CompositeFormatPropertyObject)Activator.CreateInstance(propertyType, true);
            FormatContext group = result.GetFormatGroup();
            foreach (FormatContext property in GetProperties(propertyType))
            {
                object value;
                if (formatType == typeof(CharacterFormat))
                    value = owner is Run
                        ? CharacterFormat.ResolveRunFormatFull((Run)owner, group, property, null)
                        : CharacterFormat.ResolveListOrParagraphFormat((Paragraph)owner, group, property, ContextFlags.FromResolveMode(mode));
                else if (formatType == typeof(ParagraphFormat))
                    value = ParagraphFormat.ResolveParagraphValue((Paragraph)owner, group, property, null);
                else if (formatType == typeof(Tables.TableFormat))
                    value = Tables.TableFormat.ResolveTableFormatWithStyles((Tables.Table)owner, group, property, null);
                else if (formatType == typeof(Tables.TableRowFormat))
                    value = Tables.TableRowFormat.ResolveRowValue((Tables.TableRow)owner, group, property, null);
                else if (formatType == typeof(Tables.TableCellFormat))
                    value = Tables.TableCellFormat.ResolvePropertyValue((Tables.TableCell)owner, group, property, null);
                else
                    throw new Exception(string.Format("{0}-typed formats are not supported for this operation.", formatType.Name));
                result.SetValue(property, value);
            }
            return result;
        }
    }
}
