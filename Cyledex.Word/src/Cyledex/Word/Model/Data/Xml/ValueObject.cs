/*
 * Wraps XML query results, which may be a single node, a sequence of nodes or an XPath scalar
 * (double, string or bool), and turns them into the text or typed value written to the document.
 * Value normalizes the wrapped object into a node sequence unless it is a scalar. FinalValue joins
 * the text of element and attribute nodes and converts it to the declared data type.
 * GroupByBinding evaluates a column binding once per list item and collects items with equal
 * results under temporary placeholder elements, which IsValueGroup recognizes and EnumerateItems
 * unwraps back into their members.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Word.Model.Data.DotNetObject;
using Cyledex.Word.Model.Data.DtsObject;

namespace Cyledex.Word.Model.Data.Xml
{
    /// <summary>
    /// A value object for Xml data
    /// </summary>
    public class ValueObject : ValueObjectBase
    {
        #region data
        private Type _dataType;
        /// <summary>
        /// Names an xmlns:doc declaration attribute, so each placeholder built in GroupByBinding
        /// declares the doc prefix for the temporary namespace.
        /// </summary>
        private static XName _xmlns = XNamespace.Xmlns + "doc";
        #endregion

        #region public and protected

        /// <summary>
        /// The <see cref="Cyledex.Word.Model.Data.DataKind"/> of the <see cref="ValueObjectBase"/>
        /// </summary>
        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        /// <summary>
        /// The underlying data <see cref="System.Type"/>, if set; otherwise - <c>null</c>.
        /// </summary>
        public override Type DataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// The value as IEnumerable<XObject>.
        /// </summary>
        public override object Value
        {
            // XPath scalars pass through, a single node becomes a one-element array, a node
            // sequence is returned unchanged, and any other enumerable, such as the object array
            // built by Combine, is cast item by item. Cast is lazy, so a non-node item throws only
            // when the sequence is enumerated; any other object throws the localized not-XML
            // message at once.
            get
            {
                // Checked first because a string is also enumerable and would otherwise reach the
                // cast branch.
                if (IsPlainValue())
                    return this.OriginalValue;

                if (OriginalValue is XObject)
                    return new XObject[] { (XObject)OriginalValue };

                if (OriginalValue is IEnumerable<XObject>)
                    return (IEnumerable<XObject>)OriginalValue;

                if (!(OriginalValue is IEnumerable<XObject>) && (OriginalValue is IEnumerable))
                    return ((IEnumerable)OriginalValue).Cast<XObject>();

                throw new Exception(TextRes.Get("DataExp_Xml_ShouldBeXml"));
            }
        }

        #endregion

        #region internal
        /// <summary>
        /// Only valid for non-scalar values; for a double, string or bool the cast fails.
        /// </summary>
        internal IEnumerable<XObject> GetXObjects()
        {
            return (IEnumerable<XObject>)Value;
        }


        internal ValueObject(object originalValue, Type dataType) : this(originalValue)
        {
            _dataType = dataType;
        }

        internal ValueObject(object originalValue) : base(originalValue) { }

        /// <summary>
        /// These are the three scalar types XPath evaluation can return besides node sets.
        /// </summary>
        internal bool IsPlainValue()
        {
            if (OriginalValue is double || OriginalValue is String || OriginalValue is bool)
                return true;

            return false;
        }
        #endregion
        #region ValueObjectBase overrides
        protected internal override object FinalValue
        {
            get
            {
                return OnGetFinalValue();
            }
        }

        /// <summary>
        /// True only for exactly one XElement named placeholder in the temporary namespace, which
        /// is the shape of each group built by GroupByBinding.
        /// </summary>
        protected override bool IsValueGroup
        {
            get
            {
                if (IsPlainValue())
                    return false;

                if (GetXObjects().Count() != 1)
                    return false;

                XElement e = GetXObjects().Single() as XElement;

                if (e == null)
                    return false;

                if (e.Name != XName.Get("placeholder", "urn:cyledex-temp-ns"))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Scalars are returned unconverted, even when a data type is declared. For nodes, the text
        /// of every element (including all its descendant text) and of every attribute is appended
        /// in order and then converted; other node kinds such as text or comment nodes add nothing.
        /// For example, two elements with values "1" and "2" give "12", which becomes 12 when the
        /// type is Int32.
        /// </summary>
        private object OnGetFinalValue()
        {
            if (IsPlainValue())
                return this.Value;

            if (Value is IEnumerable<XObject>)
            {
                string value = String.Empty;

                foreach (var o in (IEnumerable<XObject>)Value)
                {
                    if (o is XElement)
                        value += ((XElement)o).Value;
                    else if (o is XAttribute)
                        value += ((XAttribute)o).Value;
                }


                return convert(value);
            }

            return null;
        }

        /// <summary>
        /// With no declared type, or a type not listed below, the joined text is returned as a
        /// string. Each listed type maps empty text to null, parses with invariant culture, and on
        /// failure returns the localized cannot-convert message as a string instead of throwing, so
        /// callers may receive text even for a numeric type.
        /// </summary>
        private object convert(string value)
        {
            if (this._dataType == null)
                return value;

            if (this._dataType == typeof(UInt16))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                UInt16 res;
                // NumberStyles.Any allows surrounding whitespace, signs, thousands separators, a
                // decimal point, exponents and currency symbols; " 1,200 " parses to 1200, while
                // "70000" overflows UInt16 and yields the error message.
                if (UInt16.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(UInt32))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                UInt32 res;
                if (UInt32.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(UInt64))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                UInt64 res;
                if (UInt64.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Int16))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Int16 res;
                if (Int16.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Int32))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Int32 res;
                // "1,234" parses to 1234 and "12.0" to 12, because a decimal point followed only
                // by zeros is accepted; "12.5" fails and yields the error message.
                if (Int32.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Int64))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Int64 res;
                if (Int64.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Decimal))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Decimal res;
                // Decimal, Single and double keep fractions, so "1,234.5" becomes 1234.5 for each
                // of these types.
                if (Decimal.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Single))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Single res;
                if (Single.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(double))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                double res;
                if (double.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Byte))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Byte res;
                if (Byte.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(SByte))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                SByte res;
                if (SByte.TryParse(value, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(Boolean))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                Boolean res;
                // Uses no culture or number style and accepts only "true" or "false" in any letter
                // case, with surrounding whitespace; "1" or "yes" yields the error message.
                if (Boolean.TryParse(value, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            if (this._dataType == typeof(DateTime))
            {
                if (String.IsNullOrEmpty(value))
                    return null;

                DateTime res;
                // Uses invariant-culture formats, so slash-separated dates are read month first;
                // empty text gives null and unparsable text the error message.
                if (DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out res))
                {
                    return res;
                }

                return TextRes.Get("DataExp_CannotConvertValue");
            }

            return value;
        }
        
        /// <summary>
        /// For each item, the binding's list-item source is pointed at the item and its cached
        /// result is cleared so that it re-evaluates, and the result's FinalValue becomes the group
        /// key. The item's node is added under that key's placeholder element. Any evaluation error
        /// logs a warning and abandons the whole grouping by returning null.
        /// </summary>
        internal override ValueObjectBase GroupByBinding(DocumentGenerator documentGenerator, BindingBase bindingWithColumnSource, DataSourceBase dataSource)
        {
            Dictionary<object, XElement> xmlPerListItem = new Dictionary<object, XElement>();

            if (!IsEnumerable())
                throw new Exception(TextRes.Get("DataExp_NotAList"));

            // Without a source the binding cannot be re-evaluated per item, so a warning is logged
            // and no grouping is produced.
            if (bindingWithColumnSource.Source == null)
            {
                documentGenerator.AddError(Severity.Warning,
                    string.Format(TextRes.Get("DataExp_ImageColumnHasNoValues")));
                return null;
            }

            // The column binding's source must be a ListItemBindingSource; another source type
            // makes this cast throw.
            ListItemBindingSource listItemSource = (ListItemBindingSource)bindingWithColumnSource.Source;

            foreach (ValueObjectBase listItemValue in this.EnumerateItems())
            {
                listItemSource.SetValueObject(listItemValue);
                // Without the reset, GetResult could return the result computed for the previous
                // item.
                bindingWithColumnSource.ResetResult();

                BindingResult r = bindingWithColumnSource.GetResult();
                if (!r.IsSuccessful)
                {
                    documentGenerator.AddError(Severity.Warning, 
                        string.Format(TextRes.Get("DataExp_EvalError"), r.ErrorMessage));
                    return null;
                }

                XElement pictureElement = null;
                // The final value is the dictionary key; a null final value is grouped under an
                // empty string. Keys of different types, such as the string "1" and the number 1,
                // form separate groups.
                object groupKey = r.ValueObject.FinalValue ?? String.Empty;
                if (!xmlPerListItem.ContainsKey(groupKey))
                {
                    // The placeholder records its key in a name attribute in the temporary
                    // namespace and declares the doc prefix through _xmlns.
                    pictureElement = new XElement(XName.Get("placeholder", "urn:cyledex-temp-ns"),
                        new XAttribute(_xmlns, "urn:cyledex-temp-ns"),
                        new XAttribute(XName.Get("name", "urn:cyledex-temp-ns"), groupKey));

                    xmlPerListItem[groupKey] = pictureElement;
                }
                else
                    pictureElement = xmlPerListItem[groupKey];

                // Each item must be exactly one node, otherwise Single throws; if that node
                // already has a parent, LINQ to XML adds a copy, so the source tree is not
                // changed.
                pictureElement.Add(((ValueObject)listItemValue).GetXObjects().Single());
            }

            // Wraps one placeholder per distinct key and keeps the declared data type; an empty
            // list yields a value with no groups.
            return Data.ValueObjectBase.Create(DataKind.Xml, xmlPerListItem.Values, _dataType);
        }

        internal override IEnumerable<ValueObjectBase> EnumerateItems()
        {
            // A group is unwrapped to its child elements, which are the item nodes added in
            // GroupByBinding. The temporary value built here has no data type, so the items it
            // yields have none either.
            if (IsValueGroup)
                return new ValueObject(((XElement)this.GetXObjects().Single()).Elements()).EnumerateItems();

            return base.EnumerateItems();
        }
        #endregion
    }
}
