/*
 * Wraps a value produced by XML data binding and normalizes it for the reporting model. The value
 * can be a scalar (double, string, bool or DateTime), a single XmlNode, or a sequence of nodes.
 * Value turns any node form into a node sequence, and FinalValue concatenates the text of those
 * nodes and parses it into the binding's DataType when one was given. A marker element in a
 * specific namespace is read as null. GroupItems splits an enumerable of items by key bindings,
 * copies each item's node into a fresh group element whose attributes hold the key strings, and
 * returns the groups as a new value object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Documents.Reporting.Model.Definitions;
using Cyledex.Xml;

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    /// <summary>
    /// Class representing an XML value object.
    /// </summary>
    [ComVisible(true)]
    public class ValueObject : ValueObjectBase
    {
        #region Implementation

        private static XName _xmlns = XNamespace.Xmlns + "cyledex";
        /// <summary>
        /// Target type for FinalValue conversion; only the two-argument constructor sets it, so
        /// otherwise it stays null and ConvertToDataType returns the concatenated text unchanged.
        /// </summary>
        private Type _dataType;

        internal ValueObject(object value, Type dataType)
            : this(value)
        {
            _dataType = dataType;
        }

        internal ValueObject(object value) : base(value) { }

        #endregion Implementation

        #region ValueObjectBase

        /// <summary>Gets the DataKind of this value object.</summary>
        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        /// <summary>Gets the type of the data associated with the binding that resulted in this value object.</summary>
        /// <value>The type of the data contained by this ValueObject, or <c>null</c> if it can not be determined.</value>
        public override Type DataType
        {
            get { return _dataType; }
        }
        
        /// <summary>
        /// Gets the value of the value object.
        /// </summary>
        public override object Value
        {
            get
            {
                // The order of these checks matters: a string is IEnumerable and an XmlNode
                // enumerates its children, so the scalar and single-node tests must come before
                // the generic IEnumerable branch, or a string would be cast char by char and an
                // element would be replaced by its child nodes.
                if (IsValueNull())
                    return null;
                if (IsScalar())
                    return OriginalValue;
                // A lone node is wrapped in a one-element array, so non-scalar data always comes
                // back as IEnumerable<XmlNode>.
                if (OriginalValue is XmlNode)
                    return new XmlNode[] {(XmlNode) OriginalValue};
                if (OriginalValue is IEnumerable<XmlNode>)
                    return (IEnumerable<XmlNode>) OriginalValue;

                // IEnumerable
                if (!(OriginalValue is IEnumerable<XmlNode>) && OriginalValue is IEnumerable)
                    return ((IEnumerable) OriginalValue).Cast<XmlNode>();
                throw new Exception("Unhandled exception");
            }
        }

        /// <summary>
        /// Meant for non-scalar values only: for a scalar the cast throws, and a value marked as
        /// null yields null.
        /// </summary>
        internal IEnumerable<XmlNode> GetNodes()
        {
            return (IEnumerable<XmlNode>) Value;
        }

        /// <summary>
        /// Gets the value of the value object, peeling out the data into its native type and for element with text values (not element groups).
        /// </summary>
        protected internal override object FinalValue
        {
            get { return TheFinalValue(); }
        }

        /// <summary>
        /// An empty node sequence counts as non-null here. Only a missing value, or a first node
        /// that is the null marker element (matched by both namespace and local name), counts as
        /// null. For a sequence only the first node is checked, so a marker followed by other nodes
        /// still makes the whole value null.
        /// </summary>
        private bool IsValueNull()
        {
            if (OriginalValue == null)
                return true;

            var valueGroup = OriginalValue as IEnumerable<XmlNode>;

            XmlElement element;
            if (valueGroup != null)
            {
                var firstNode = valueGroup.FirstOrDefault();
                if (firstNode == null)
                    return false;
                element = firstNode as XmlElement;
            }
            else
                element = OriginalValue as XmlElement;

            if (element == null) return false;
            if (element.NamespaceURI.Equals(ResourceStrings.GetString(1626280484)) && element.LocalName.Equals(XN.dste.nothing.LocalName))
                return true;

            return false;
        }

        /// <summary>
        /// Only these four boxed types count as scalar; other primitives such as int or decimal are
        /// not treated as scalar by Value or FinalValue.
        /// </summary>
        internal bool IsScalar()
        {
            if (OriginalValue is double || 
                OriginalValue is string || 
                OriginalValue is bool ||
                OriginalValue is DateTime)
                return true;
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this is a value group.
        /// </summary>
        /// <value>A value indicating whether this is a value group.</value>
        protected override bool IsValueGroup
        {
            get
            {
                if (IsScalar())
                    return false;
                // A group is exactly one node that is an element whose expanded name (namespace
                // plus local name) equals the group name; GetNodes runs twice here, so a lazily
                // cast sequence is enumerated again.
                if (GetNodes().Count() != 1)
                    return false;
                var firstNode = GetNodes().Single() as XmlElement;
                if (firstNode == null)
                    return false;
                if (XName.Get(firstNode.LocalName, firstNode.NamespaceURI) != XN.cyledexdg.Group)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Scalars pass through unchanged, and node values become one string that ConvertToDataType
        /// parses. For example, two elements with inner text "12" and "3" plus a comment node give
        /// "123", which becomes 123 for an int DataType. A value marked as null makes Value null,
        /// which is not a node sequence, so the result is null.
        /// </summary>
        private object TheFinalValue()
        {
            if (IsScalar())
                return Value;

            if (Value is IEnumerable<XmlNode>)
            {
                var sb = "";
                foreach (var n in (IEnumerable<XmlNode>) Value)
                {
                    // take only element and attribute nodes into account (ignore comment nodes, etc)
                    if (n is XmlElement)
                        sb += ((XmlElement) n).InnerText;
                    else if (n is XmlAttribute)
                        sb += ((XmlAttribute) n).Value;
                }

                return ConvertToDataType(sb);
            }
            return null;
        }

        /// <summary>
        /// For every listed type, empty or null text becomes null. Text that fails to parse returns
        /// a resource string instead of throwing, so the result is not always of DataType. Types
        /// not listed here, string included, get the raw text. Numbers are parsed with
        /// NumberStyles.Any and the invariant culture, so for int "1,234" gives 1234 and "(5)"
        /// gives -5.
        /// </summary>
        private object ConvertToDataType(string text)
        {
            var dtType = DataType;
            if (dtType == null)
                return text;

            // Unsigned types reject a leading minus, so "-1" fails TryParse for ushort and the
            // resource string is returned.
            if (dtType == typeof (ushort))
            {
                if (string.IsNullOrEmpty(text)) return null;

                ushort value;
                if (!ushort.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (uint))
            {
                if (string.IsNullOrEmpty(text)) return null;

                uint value;
                if (!uint.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (ulong))
            {
                if (string.IsNullOrEmpty(text)) return null;

                ulong value;
                if (!ulong.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (short))
            {
                if (string.IsNullOrEmpty(text)) return null;

                short value;
                if (!short.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (int))
            {
                if (string.IsNullOrEmpty(text)) return null;

                int value;
                if (!int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (long))
            {
                if (string.IsNullOrEmpty(text)) return null;

                long value;
                if (!long.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (decimal))
            {
                if (string.IsNullOrEmpty(text)) return null;

                decimal value;
                if (!decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (float))
            {
                if (string.IsNullOrEmpty(text)) return null;

                float value;
                if (!float.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (double))
            {
                if (string.IsNullOrEmpty(text)) return null;

                double value;
                if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (byte))
            {
                if (string.IsNullOrEmpty(text)) return null;

                byte value;
                if (!byte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }

            if (dtType == typeof (sbyte))
            {
                if (string.IsNullOrEmpty(text)) return null;

                sbyte value;
                if (!sbyte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return ResourceStrings.GetString(1626280732);

                return value;
            }
            if (dtType == typeof(bool))
            {
                if (string.IsNullOrEmpty(text)) return null;
                bool value;
                // bool.TryParse accepts only "true" or "false" (in any letter case), so XML-style
                // "1" or "0" fails and yields the resource string.
                if (!bool.TryParse(text, out value))
                    return ResourceStrings.GetString(1626280732);
                return value;
            }
            if (dtType == typeof(DateTime))
            {
                if (string.IsNullOrEmpty(text)) return null;
                DateTime value;
                // Uses the invariant culture with DateTimeStyles.None; text with an offset or a
                // trailing Z is converted to local time.
                if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                    return ResourceStrings.GetString(1626280732);
                return value;
            }
            return text;

        }

        /// <summary>
        /// Gives the culture-independent string form of a group key value, so that equal values
        /// from different items compare equal as strings. Numbers use the invariant culture, bool
        /// uses XmlConvert ("true" or "false"), DateTime goes through FormatDateTime, and anything
        /// else falls back to its own ToString.
        /// </summary>
        private string ConvertToString(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return (string) value;
            if (value is decimal)
                return ((decimal) value).ToString(CultureInfo.InvariantCulture);
            if (value is decimal?)
                return ((decimal?) value).Value.ToString(CultureInfo.InvariantCulture);
            if (value is float)
                return ((float) value).ToString(CultureInfo.InvariantCulture);
            if (value is float?)
                return ((float?) value).Value.ToString(CultureInfo.InvariantCulture);
            if (value is double)
                return ((double) value).ToString(CultureInfo.InvariantCulture);
            if (value is double?)
                return ((double?) value).Value.ToString(CultureInfo.InvariantCulture);
            if (value is bool)
                return ((bool) value) ? XmlConvert.ToString(true) : XmlConvert.ToString(false);
            if (value is bool?)
                return value == null ? null : ((bool?)value).Value ? XmlConvert.ToString(true) : XmlConvert.ToString(false);

            if (value is DateTime)
            {
                var dt = (DateTime?) value;
                return FormatDateTime(dt.Value);
            }
            
            if (value is DateTime?)
            {
                if (value == null) return null;
                var dt = (DateTime?)value;
                return FormatDateTime(dt.Value);
            }

            return value.ToString();
        }

        /// <summary>
        /// Picks the shortest ISO-style form that loses nothing. With zero milliseconds, midnight
        /// gives yyyy-MM-dd and any other time adds THH:mm:ss; nonzero milliseconds add .fff. So
        /// 13:05:00.000 prints seconds with no fraction, while 00:00:00.250 keeps the full time.
        /// DateTime.Kind is not written, so no offset appears.
        /// </summary>
        internal static string FormatDateTime(DateTime d)
        {
            if (d.Millisecond == 0)
            {
                if (d.Hour == 0 && d.Minute == 0 && d.Second == 0)
                    return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                return d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
            return d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Items whose key bindings give equal key strings go into the same group element, and the
        /// first item with a new key creates that group. On failure (a value that is not
        /// enumerable, no key bindings, a binding source that is not a list-item source, or an
        /// unsuccessful key result) the method either throws or adds a warning and returns null,
        /// dropping any groups built so far.
        /// </summary>
        internal override ValueObjectBase GroupItems(
            DocumentGenerator ownerDocumentGenerator, 
            IList<BindingBase> bindingsInGroup,
            DataContext dataContext, 
            DataSourceBase dataSource)
        {
            // Create a dictionary of existing keys to the XmlElement representing their groups.
            var keyValues = new Dictionary<GroupKey, XmlElement>();

            if (!IsEnumerable())
                throw new Exception(ResourceStrings.GetString(1626281406));

            if (bindingsInGroup.Count == 0)
                throw new Exception(ResourceStrings.GetString(1626281570));

            // prepare the ListItemBinding, to enumerate items in it
            var bindingSources = new ListItemBindingSource[bindingsInGroup.Count];
            for (var i = 0; i < bindingsInGroup.Count; i++ )
            {
                // Each key binding must read from a ListItemBindingSource so it can be pointed at
                // one item at a time below; otherwise a warning is logged and null returned.
                bindingSources[i] = bindingsInGroup[i].Source as ListItemBindingSource;
                if (bindingSources[i] == null)
                { 
                    // should never go here, as this is a contract
                    ownerDocumentGenerator.AddMessage(Severity.Warning, string.Format(ResourceStrings.GetString(1626281504)));
                    return null;
                }
            }

            foreach (ValueObject vo in EnumerateValues())
            {
                // Evaluate the aggregation key bindings and get the actual values in this item
                var keyValue = new object[bindingsInGroup.Count];
                for (var i = 0; i < bindingsInGroup.Count; i++)
                {
                    // The same binding objects serve every item, so each one is pointed at the
                    // current item and reset before its result is read.
                    bindingSources[i].SetValueObject(vo); 
                    bindingsInGroup[i].Reset();
                    BindingResult aggregationKeyResult = bindingsInGroup[i].GetResult(dataContext);
                    
                    if (!aggregationKeyResult.IsSuccessful)
                    { // should never go here, as this is a contract
                        ownerDocumentGenerator.AddMessage(Severity.Warning,
                                                             string.Format(ResourceStrings.GetString(1626281711),
                                                                           aggregationKeyResult.ErrorMessage));
                        return null;
                    }

                    // Ok, aggregation key is [0-1] ValueObject. Get its value.
                    ValueObjectBase key = aggregationKeyResult.ValueObject;
                    // Keys are compared as strings, so for example a decimal 1.5 and a string
                    // "1.5" fall into the same group.
                    keyValue[i] = ConvertToString(key.FinalValue); // the key is a string.
                }
                // Now we have all key=value types in keyValue.
                var keyValueIdentifier = new GroupKey(keyValue);
                XmlElement xmlElement;
                if (!keyValues.TryGetValue(keyValueIdentifier, out xmlElement))
                {// first time we see this key, create new group element.
                    xmlElement = CreateGroupElement(keyValueIdentifier);
                    keyValues[keyValueIdentifier] = xmlElement;
                }

                // Ok, we have the container group element; import the node into it
                var cloned = xmlElement.OwnerDocument.ImportNode(vo.GetNodes().Single(), /*deep:*/true);
                xmlElement.AppendChild(cloned);
            }
            // The result holds one group element per distinct key and keeps this object's
            // DataType.
            return ValueObjectBase.Create(DataKind.Xml, keyValues.Values, DataType);
        }        

        /// <summary>
        /// Helper method creates a new xml element named `cyledex:group` and adds <c>_key</c> attributes to it
        /// for every item in the <c>keys</c> object.
        /// </summary>
        /// <param name="keys">Key values to create the element from</param>
        private XmlElement CreateGroupElement(GroupKey keys)
        {
            // Each group gets its own XmlDocument, with the group element as its root.
            var doc = new XmlDocument();
            var root = doc.CreateElement(XN.cyledexdg.Group.LocalName, ResourceStrings.GetString(1626280890));
            doc.AppendChild(root);
            for (var i = 0; i < keys.Count(); i++)
            {
                var attributeName = XN.cyledexdg._Key.LocalName;
                // The first key uses the plain key attribute name and later keys add 2, 3 and so
                // on, so three keys give name, name2 and name3.
                if (i > 0)
                    attributeName += (i+1).ToString();  // add a number to it
                var xmlns = doc.CreateAttribute(attributeName, ResourceStrings.GetString(1626280890));
                root.Attributes.Append(xmlns);
                // The cast relies on GroupItems having stored each key as a string through
                // ConvertToString.
                xmlns.Value = (string)keys[i];
            }
            return root;
        }

        /// <summary>
        /// Only delegates to the base enumeration.
        /// </summary>
        internal override IEnumerable<ValueObjectBase> EnumerateValues()
        {
            return base.EnumerateValues();
        }
        #endregion ValueObjectBase
    }
}
