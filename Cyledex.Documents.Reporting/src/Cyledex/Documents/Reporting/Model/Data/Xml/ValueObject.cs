/*
 * Represents XML binding data as either an XPath scalar (double, string or bool) or a sequence of
 * XObject nodes. A final typed value comes from concatenating node text and parsing it with the
 * declared data type. GroupBy partitions the items of a node sequence by a binding evaluated on
 * each item, producing one group element per distinct key. EnumerateItems recognises such a group
 * element and yields its children, so grouped data can be walked group by group and then item by
 * item. Parsing does not throw: empty text gives null and unparsable text gives the marker string
 * #ERR!.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections;


namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    public class ValueObject : ValueObjectBase
    {
        /// <summary>
        /// A namespace declaration attribute whose local name is
        /// TemplateDataGenerator.ID_ATTRIBUTE_NAME and whose value is the template namespace, so
        /// each group element declares a prefix for that namespace.
        /// </summary>
        private static readonly XName IdentifiedGroupAttributeName = XNamespace.Xmlns +
    TemplateDataGenerator.ID_ATTRIBUTE_NAME;

        /// <summary>
        /// Optional target type for FinalValue; null keeps the node text as a string.
        /// </summary>
        private Type mDataType;

        internal ValueObject(object value, Type dataType)
            : this(value)
        {
            this.mDataType = dataType;
        }

        internal ValueObject(object value)
            : base(value)
        {

        }

        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        public override Type DataType
        {
            get { return this.mDataType; }
        }

        public override object Value
        {
            get
            {
                if (this.OriginalValue == null)
                {
                    return null;
                }

                if (this.IsPrimitive())
                {
                    return this.OriginalValue;
                }

                if (this.OriginalValue is XObject)
                {
                    // A single node becomes a one-item array so node data is always seen as a
                    // sequence.
                    return new XObject[] { (XObject)this.OriginalValue };
                }

                else if (this.OriginalValue is IEnumerable<XObject>)
                {
                    // Covariance lets typed sequences, such as the XElement value collection built
                    // by GroupBy, match here.
                    return (IEnumerable<XObject>)this.OriginalValue;
                }

                else if (!(this.OriginalValue is IEnumerable<XObject>)
                         && this.OriginalValue is System.Collections.IEnumerable)
                {
                    // Untyped collections, such as the object array built by MergeValues, are cast
                    // lazily, so a non-XObject element fails only when the sequence is enumerated.
                    return ((System.Collections.IEnumerable)this.OriginalValue).Cast<XObject>();

                }

                // Any other raw type, such as an int, is rejected.
                throw new Exception(@"Unexpected value type");
            }
        }

        /// <summary>
        /// Precondition: the value must not be a scalar, because a string, double or bool cannot be
        /// cast to a node sequence.
        /// </summary>
        internal IEnumerable<XObject> GetXObjects()
        {
            return (IEnumerable<XObject>)this.Value;
        }

        protected internal override object FinalValue
        {
            get
            {
                return this.GetValue();
            }
        }

        /// <summary>
        /// These are the scalar types XPathEvaluate returns besides node sets.
        /// </summary>
        internal bool IsPrimitive()
        {
            return (this.OriginalValue is double
                    || this.OriginalValue is string
                    || this.OriginalValue is bool);
        }

        protected override bool IsValueGroup
        {
            get
            {
                if (this.IsPrimitive())
                {
                    return false;
                }

                // True only for a single element whose name is the value node name in the template
                // namespace, as GroupBy creates; scalars, multi-node sequences, attributes and
                // other elements are not groups.
                if (this.GetXObjects().Count() != 1)
                {
                    return false;
                }

                XElement xSingleNode = this.GetXObjects().Single() as XElement;
                if (xSingleNode == null)
                {
                    return false;
                }

                if (xSingleNode.Name !=
                    XName.Get(TemplateDataGenerator.VALUE_NODE_ELEMENT_NAME, TemplateDataGenerator.NAMESPACE))
                {
                    return false;
                }

                return true;
            }
        }

        private object GetValue()
        {
            // Scalars skip conversion, so a count() result stays a double even when DataType is
            // int.
            if (this.IsPrimitive())
            {
                return this.Value;
            }

            // Element values include all descendant text, and attribute values are taken as they
            // are; text nodes, comments and other node kinds add nothing. For example, elements
            // with text 12 and 34 give 1234, which becomes the int 1234 when DataType is int.
            if (this.Value is IEnumerable<XObject>)
            {
                string result = string.Empty;
                foreach (XObject o in (IEnumerable<XObject>)this.Value)
                {
                    if (o is XElement)
                    {
                        result += ((XElement)o).Value;
                    }
                    else if (o is XAttribute)
                    {
                        result += ((XAttribute)o).Value;
                    }
                }

                return convertValue(result);
            }

            // Only a null raw value reaches this point, since any other non-scalar Value is a node
            // sequence or throws.
            return null;
        }

        /// <summary>
        /// Each supported type follows one pattern with the invariant culture: empty text gives
        /// null, unparsable text gives the string #ERR!, and success gives the boxed typed value,
        /// so callers must handle three result shapes. Unlisted types, such as Guid, fall through
        /// to the raw string.
        /// </summary>
        private object convertValue(string inputValue)
        {
            //We do not throw any exceptions from here even if invalid values are passed.
            CultureInfo c = CultureInfo.InvariantCulture;
            if (this.DataType == null)
            {
                return inputValue;
            }
            if (this.DataType == typeof(ushort))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                ushort outputValue;
                // NumberStyles.Any accepts signs, thousands separators, currency symbols,
                // parentheses and exponents, so 1,234 parses to 1234, while -1 is out of range for
                // ushort and yields #ERR!.
                if (!(ushort.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(uint))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                uint outputValue;
                if (!(uint.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(ulong))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                ulong outputValue;
                if (!(ulong.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(short))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                short outputValue;
                if (!(short.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(int))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                int outputValue;
                // Integer types accept a decimal point only with zero fractional digits: 12.0
                // gives 12, while 12.5 gives #ERR!.
                if (!(int.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(long))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                long outputValue;
                if (!(long.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(decimal))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                decimal outputValue;
                if (!(decimal.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(float))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                float outputValue;
                if (!(float.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(double))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                double outputValue;
                // The comma is the invariant thousands separator, so 1,5 parses as 15 rather than
                // 1.5.
                if (!(double.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(byte))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                byte outputValue;
                if (!(byte.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(sbyte))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                sbyte outputValue;
                if (!(sbyte.TryParse(inputValue, System.Globalization.NumberStyles.Any, c, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(bool))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                bool outputValue;
                // bool.TryParse accepts only True or False in any letter case, so 1 or yes gives
                // #ERR!.
                if (!(bool.TryParse(inputValue, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }
            else if (this.DataType == typeof(DateTime))
            {
                if (string.IsNullOrEmpty(inputValue))
                {
                    return null;
                }

                DateTime outputValue;
                // Numeric dates follow invariant-culture order, month before day.
                if (!(DateTime.TryParse(inputValue, c, DateTimeStyles.None, out outputValue)))
                {
                    return "#ERR!";
                }

                return outputValue;
            }

            return inputValue;
        }

        internal override ValueObjectBase GroupBy(DocumentGenerator documentGenerator, BindingBase binding, DataSourceBase dataSource)
        {
            // Keys use the default equality of their boxed values, so the int 5 and the string 5
            // form separate groups.
            Dictionary<object, XElement> groups = new Dictionary<object, XElement>();

            if (!this.IsValueEnumerable())
            {
                throw new Exception("Xml data source does not support value groups.");
            }

            // Without a source nothing can be evaluated per item, so the row is dropped with a
            // warning instead of throwing.
            if (binding.Source == null)
            {
                documentGenerator.OnError(Severity.Warning,
                                          string.Format("Unbound table row (data source doesn't contain data for the row) in the template will be omitted in the generated document."));
                return null;
            }

            // The source must be a list item source; each loop step points it at the current item
            // and resets the binding before GetResult, so the key is computed for that item.
            ListItemBindingSource listItemSource = (ListItemBindingSource)binding.Source;
            foreach (ValueObjectBase item in this.EnumerateItems())
            {
                listItemSource.setListItem(item);
                binding.resetValueObject();
                BindingResult bindingResult = binding.GetResult();
                // One failed item abandons the whole grouping and returns null rather than a
                // partial result.
                if (!bindingResult.IsSuccessful)
                {
                    documentGenerator.OnError(Severity.Warning,
                                             string.Format("Value group computation error:\r\n{0}.", bindingResult.ErrorMessage));

                    return null;
                }

                XElement valueGroup;
                // A null FinalValue, such as an empty typed value, is grouped under an empty
                // key.
                object groupKey = bindingResult.ValueObject.FinalValue ?? string.Empty;
                if (!groups.ContainsKey(groupKey))
                {

                    // The group element holds the key as a value attribute in the template
                    // namespace, turned into text by XAttribute, plus the namespace declaration.
                    valueGroup = new XElement(XName.Get(TemplateDataGenerator.VALUE_NODE_ELEMENT_NAME, TemplateDataGenerator.NAMESPACE),
                                                                                                                        new XAttribute(IdentifiedGroupAttributeName, TemplateDataGenerator.NAMESPACE),
                                                                                                                        new XAttribute(XName.Get(@"value", TemplateDataGenerator.NAMESPACE), groupKey));
                    groups[groupKey] = valueGroup;
                }
                else
                {
                    valueGroup = groups[groupKey];
                }

                // Each item must wrap exactly one node or Single throws; when that node already
                // belongs to a tree, Add appends a copy and leaves the source tree unchanged.
                valueGroup.Add(((ValueObject)item).GetXObjects().Single());
            }

            // The result wraps the dictionary's collection of group elements; enumerating it
            // yields one value object per group, and IsValueGroup recognises each of those.
            return ValueObjectBase.Create(DataKind.Xml, groups.Values, this.mDataType);
        }

        internal override IEnumerable<ValueObjectBase> EnumerateItems()
        {
            // A group enumerates its child elements, which are the grouped items; the intermediate
            // wrapper is built without a data type, so these items carry none.
            if (this.IsValueGroup)
            {
                return new ValueObject(
                           ((XElement)this.GetXObjects().Single()).Elements()).EnumerateItems();
            }

            return base.EnumerateItems();
        }
    }
}
