/*
 * Wraps the result of an XPath evaluation as either a node set or a scalar, and converts it to
 * typed .NET values or display strings. The private constructor, reached through the Create
 * overloads, sorts the input. A single XmlNode or a sequence of XmlNode becomes a node set, unless
 * it is or starts with a "nothing" element; in that case, like null and every other object, it
 * becomes a scalar. GetNodes and Value each throw for the other kind. ConvertTo is the
 * kind-independent read path: scalars go through TryConvertScalar, one node's text goes through
 * ConvertString, and several nodes report an error along with their joined text. ToXPathString and
 * FormatDateTime work the other way, turning .NET values into invariant-culture strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;
using Cyledex.Toolkit.Reporting.Execution.XPath;

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
	/// <summary>
	/// Only the constructor assigns rawValue and resultType. Enumerating the struct yields one
	/// XPathValue per node of a node set.
	/// </summary>
	internal struct XPathValue : IEnumerable<XPathValue>
	{
		public static XPathValue Create(XmlNode node)
		{
			return new XPathValue(node);
		}
		/// <summary>
		/// The sequence is stored as given, not copied into a list. A lazy sequence is therefore
		/// enumerated again on each read, for example by both Count and First in ConvertTo.
		/// </summary>
		public static XPathValue Create(IEnumerable<XmlNode> nodes)
		{
			return new XPathValue(nodes);
		}
		/// <summary>
		/// Flattens several values into one node set. SelectMany is lazy, so the kind check runs
		/// only as items are pulled. The constructor's FirstOrDefault pulls items until it finds
		/// the first node, so a non-node-set item up to that point throws at creation, and later
		/// ones throw only when the nodes are read.
		/// </summary>
		public static XPathValue Create(IEnumerable<XPathValue> values)
		{
			return Create(values.SelectMany(item => {
				if (item.GetKind() != XPathResultType3.NodeSet)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197276646));
				}
				return item.GetNodes();
			}));
		}
		/// <summary>
		/// Goes through the same runtime type tests as the other overloads, so an XmlNode or
		/// IEnumerable&lt;XmlNode&gt; typed as object still becomes a node set.
		/// </summary>
		public static XPathValue Create(object value)
		{
			return new XPathValue(value);
		}
		/// <summary>
		/// Shared scalar whose raw value is null; IsNull is true for it.
		/// </summary>
		public static XPathValue GetNull()
		{
			return NullValue;
		}
		/// <summary>
		/// Shared node set over an empty array. IsNothingNodeSet finds no first element for it, so
		/// it keeps the NodeSet kind and IsEmptyNodeSet is true.
		/// </summary>
		public static XPathValue GetEmptyNodeSet()
		{
			return EmptyNodeSet;
		}
		public readonly XPathResultType3 GetKind()
		{
			return resultType;
		}
		/// <summary>
		/// Always returns a sequence for a node set: a stored single node is wrapped by
		/// EnumerateSingle, and a stored sequence is returned as is. Scalars and any other kind
		/// throw instead of returning an empty sequence.
		/// </summary>
		public IEnumerable<XmlNode> GetNodes()
		{
			XPathResultType3 kind = GetKind();
			IEnumerable<XmlNode> result;
			if (kind != XPathResultType3.ScalarValue)
			{
				if (kind != XPathResultType3.NodeSet)
				{
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), ResourceStrings2.DecodeString(1197269557), GetKind()));
				}
				object obj = rawValue;
				IEnumerable<XmlNode> enumerable;
				XmlNode xmlNode;
				if ((xmlNode = (obj as XmlNode)) != null)
				{
					enumerable = EnumerateSingle(xmlNode);
				}
				else if (obj is IEnumerable<XmlNode> enumerable2)
				{
					enumerable = enumerable2;
				}
				else if (obj == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197269680));
				}
				else
				{
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197269650), rawValue.GetType()));
				}
				IEnumerable<XmlNode> enumerable3 = enumerable;
				result = enumerable3;
			}
			else
			{
				// The message is formatted with the raw scalar value, or with a resource string in
				// its place when the scalar is null.
				Exception ex = new Exception(string.Format(ResourceStrings2.DecodeString(1197269709), rawValue ?? ResourceStrings2.DecodeString(1197269566)));
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// An iterator, so each enumeration of the returned sequence yields the same node again.
		/// </summary>
		private IEnumerable<XmlNode> EnumerateSingle(XmlNode node)
		{
			yield return node;
		}
		/// <summary>
		/// Reads the raw scalar only; a node set throws here. ConvertTo or ToObject accept both
		/// kinds.
		/// </summary>
		public object Value
		{
			get
			{
				if (GetKind() != XPathResultType3.ScalarValue)
				{
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197269528), rawValue));
				}
				return rawValue;
			}
		}
		/// <summary>
		/// Looks only at the raw value. It is true for NullValue and for values built from a
		/// nothing element, because the constructor stores null for those. An empty node set is not
		/// null.
		/// </summary>
		public bool IsNull()
		{
			return rawValue == null;
		}
		public bool IsEmptyNodeSet()
		{
			// The kind test comes first so that GetNodes, which throws for scalars, is reached
			// only for node sets.
			return GetKind() == XPathResultType3.NodeSet && !GetNodes().Any();
		}
		/// <summary>
		/// Conversion to object never fails, but the status is discarded. A scalar comes back
		/// unchanged. An empty node set gives null. One node gives its text, or null when the text
		/// is empty. Several nodes give their joined text, even though ConvertTo reports an error
		/// for them.
		/// </summary>
		public object ToObject()
		{
			object obj;
			ConvertTo(typeof(object), out obj);
			return obj;
		}
		/// <summary>
		/// Fills obj and returns a status instead of throwing for ordinary conversion failures. An
		/// unsupported target type still throws from ConvertString when the value is one node with
		/// non-empty text.
		/// </summary>
		public XmlValueConversionResult ConvertTo(Type targetType, out object obj)
		{
			XmlValueConversionResult result;
			if (GetKind() != XPathResultType3.ScalarValue)
			{
				// Count enumerates the whole node sequence just to choose between the none, one
				// and many cases.
				int num = GetNodes().Count();
				if (num == 0)
				{
					// An empty node set is treated like a null scalar. String and object targets
					// give null with Success. Any other target gives ScalarValueConversionError;
					// for example, an int target fails because TryConvertScalar rejects null for
					// numbers.
					if (TryConvertScalar(null, targetType, out obj))
					{
						result = XmlValueConversionResult.Success;
					}
					else
					{
						obj = null;
						result = XmlValueConversionResult.ScalarValueConversionError;
					}
				}
				else if (num == 1)
				{
					XmlNode xmlNode = GetNodes().First();
					string text;
					// An element contributes InnerText, which joins all descendant text, so
					// <a>1<b>2</b></a> gives "12", and an int target then yields 12. An attribute
					// contributes its Value. Any other node kind gives an empty string, which
					// ConvertString turns into null with Success.
					if (xmlNode is XmlElement)
					{
						text = ((XmlElement)xmlNode).InnerText;
					}
					else if (xmlNode is XmlAttribute xmlAttribute)
					{
						text = xmlAttribute.Value;
					}
					else
					{
						text = string.Empty;
					}
					XmlValueConversionResult xmlValueConversionResult = ConvertString(text, targetType, out obj);
					result = xmlValueConversionResult;
				}
				else
				{
					// obj receives the joined InnerText of every node whatever the target type;
					// two elements holding "a" and "b" give "ab" together with
					// MultipleXmlNodesSelectionError.
					obj = string.Concat(GetNodes().Select(node => node.InnerText).ToArray());
					result = XmlValueConversionResult.MultipleXmlNodesSelectionError;
				}
			}
			else if (TryConvertScalar(rawValue, targetType, out obj))
			{
				result = XmlValueConversionResult.Success;
			}
			else
			{
				// A failed scalar conversion hands back the unchanged raw value, whereas the
				// failing node-set paths leave obj null.
				obj = rawValue;
				result = XmlValueConversionResult.ScalarValueConversionError;
			}
			return result;
		}
		/// <summary>
		/// Converts an in-memory value, not parsed text. The checks run in order: exact runtime
		/// type, then object, string, byte array, and finally the numeric, bool and DateTime types
		/// through System.Convert. It returns false rather than throwing for the common conversion
		/// errors.
		/// </summary>
		private static bool TryConvertScalar(object value, Type targetType, out object obj)
		{
			bool result;
			// An exact type match wins before any conversion, so a boxed int asked for as int is
			// returned as the same object.
			if (value != null && value.GetType() == targetType)
			{
				obj = value;
				result = true;
			}
			else if (targetType == typeof(object))
			{
				obj = value;
				result = true;
			}
			else if (targetType == typeof(string))
			{
				// Uses the value's own ToString, so numbers and dates follow the current culture
				// here, unlike ToXPathString. Null stays null and still counts as success.
				obj = ((value != null) ? value.ToString() : null);
				result = true;
			}
			else if (targetType == typeof(byte[]))
			{
				// A string is decoded as Base64, and an invalid one gives false. An existing byte
				// array passes through, and anything else fails.
				if (value is string text)
				{
					try
					{
						obj = Convert.FromBase64String(text);
						result = true;
					}
					catch (FormatException)
					{
						obj = null;
						result = false;
					}
				}
				else if (value is byte[] array)
				{
					obj = array;
					result = true;
				}
				else
				{
					obj = null;
					result = false;
				}
			}
			else
			{
                try
                {
	                // From here on null fails for every target type, which is why an empty node
	                // set cannot become a number, bool or date.
	                if (value == null)
	                {
		                obj = null;
		                result = false;
	                }
	                else if (targetType == typeof(ushort))
	                {
		                // Convert accepts strings here using the current culture. For example,
		                // "42" to int gives 42, "abc" raises FormatException and 300 to byte
		                // raises OverflowException; both are caught below and reported as false.
		                obj = Convert.ToUInt16(value ?? (object)ushort.MinValue);
		                result = true;
	                }
	                else if (targetType == typeof(uint))
	                {
		                obj = Convert.ToUInt32(value ?? (object)uint.MinValue);
		                result = true;
	                }
	                else if (targetType == typeof(ulong))
	                {
		                obj = Convert.ToUInt64(value ?? (object)ulong.MinValue);
		                result = true;
	                }
	                else if (targetType == typeof(short))
	                {
		                obj = Convert.ToInt16(value ?? (object)default(short));
		                result = true;
	                }
	                else if (targetType == typeof(int))
	                {
		                obj = Convert.ToInt32(value ?? (object)0);
		                result = true;
	                }
	                else if (targetType == typeof(long))
	                {
		                obj = Convert.ToInt64(value ?? (object)0L);
		                result = true;
	                }
	                else if (targetType == typeof(decimal))
	                {
		                obj = Convert.ToDecimal(value ?? (object)default(decimal));
		                result = true;
	                }
	                else if (targetType == typeof(float))
	                {
		                obj = Convert.ToSingle(value ?? (object)default(float));
		                result = true;
	                }
	                else if (targetType == typeof(double))
	                {
		                obj = Convert.ToDouble(value ?? (object)default(double));
		                result = true;
	                }
	                else if (targetType == typeof(byte))
	                {
		                obj = Convert.ToByte(value ?? (object)byte.MinValue);
		                result = true;
	                }
	                else if (targetType == typeof(sbyte))
	                {
		                obj = Convert.ToSByte(value ?? (object)default(sbyte));
		                result = true;
	                }
	                else if (targetType == typeof(bool))
	                {
		                obj = Convert.ToBoolean(value ?? (object)false);
		                result = true;
	                }
	                else if (targetType == typeof(DateTime))
	                {
		                object dateValue = (value != null) ? value : new DateTime();
		                obj = Convert.ToDateTime(dateValue);
		                result = true;
	                }
	                else
	                {
		                obj = null;
		                result = false;
	                }
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
	                obj = null;
	                result = false;
                }
			}
			return result;
		}
		/// <summary>
		/// Parses the text of one node. Empty or null text gives null with Success for every target
		/// type, before any type test and before the throw for unsupported types.
		/// </summary>
		private static XmlValueConversionResult ConvertString(string text, Type targetType, out object obj)
		{
			XmlValueConversionResult result;
			if (text == null || string.IsNullOrEmpty(text))
			{
				obj = null;
				result = XmlValueConversionResult.Success;
			}
			else if (targetType == typeof(string))
			{
				obj = text;
				result = XmlValueConversionResult.Success;
			}
			else if (targetType == typeof(ushort))
			{
				// Integer and decimal types parse with NumberStyles.Any in the invariant culture,
				// so "1,234" gives 1234 and "(5)" gives -5. Out-of-range text such as "70000" for
				// ushort gives StringConversionError.
				if (ushort.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out ushort result2))
				{
					obj = result2;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(uint))
			{
				if (uint.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out uint result3))
				{
					obj = result3;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(ulong))
			{
				if (ulong.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out ulong result4))
				{
					obj = result4;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(short))
			{
				if (short.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out short result5))
				{
					obj = result5;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(int))
			{
				if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out int result6))
				{
					obj = result6;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(long))
			{
				if (long.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out long result7))
				{
					obj = result7;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(decimal))
			{
				if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result8))
				{
					obj = result8;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(float))
			{
				if (float.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out float result9))
				{
					obj = result9;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(double))
			{
				if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double result10))
				{
					obj = result10;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(byte))
			{
				if (byte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out byte result11))
				{
					obj = result11;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(sbyte))
			{
				if (sbyte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out sbyte result12))
				{
					obj = result12;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(bool))
			{
				// bool.TryParse accepts only the words true and false, in any letter case; "1"
				// gives StringConversionError.
				if (bool.TryParse(text, out bool result13))
				{
					obj = result13;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(DateTime))
			{
				// Dates parse with the invariant culture and no DateTimeStyles, so day and month
				// order follow invariant rules, not the current culture.
				if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result14))
				{
					obj = result14;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.StringConversionError;
				}
			}
			else if (targetType == typeof(byte[]))
			{
				// Any failure of Base64 decoding is reported as InvalidBase64Format instead of the
				// general string error.
				try
				{
					byte[] array = Convert.FromBase64String(text);
					obj = array;
					result = XmlValueConversionResult.Success;
				}
				catch
				{
					obj = null;
					result = XmlValueConversionResult.InvalidBase64Format;
				}
			}
			else if (targetType == typeof(Uri))
			{
				// RelativeOrAbsolute lets text that is not an absolute URI still succeed as a
				// relative one.
				if (Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out Uri uri))
				{
					obj = uri;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					obj = null;
					result = XmlValueConversionResult.InvalidUriFormat;
				}
			}
			else if (targetType == typeof(TimeSpan))
			{
				// Tries the invariant TimeSpan form such as "01:30:00" first. If that fails,
				// XmlConvert reads the XML duration form such as "PT1H30M". Only when both fail is
				// StringConversionError returned.
				if (TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out TimeSpan result15))
				{
					obj = result15;
					result = XmlValueConversionResult.Success;
				}
				else
				{
					try
					{
						TimeSpan timeSpan = XmlConvert.ToTimeSpan(text);
						obj = timeSpan;
						result = XmlValueConversionResult.Success;
					}
					catch (Exception)
					{
						obj = null;
						result = XmlValueConversionResult.StringConversionError;
					}
				}
			}
			else
			{
				// Object receives the raw text. Every other unlisted type throws rather than
				// returning a status.
				if (!(targetType == typeof(object)))
				{
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197269577), targetType));
				}
				obj = text;
				result = XmlValueConversionResult.Success;
			}
			return result;
		}
		/// <summary>
		/// Parses text into a boxed value without a status. Empty text gives null, a parse failure
		/// gives a fixed resource string as the result, and unlisted target types get the text back
		/// unchanged.
		/// </summary>
		private static object ParseTyped(string text, Type targetType)
		{
			if (targetType == null)
			{
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197269938));
			}
			object result;
			if (targetType == null)
			{
				result = text;
			}
			else if (targetType == typeof(ushort))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (ushort.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out ushort result2))
				{
					result = result2;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(uint))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (uint.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out uint result3))
				{
					result = result3;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(ulong))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (ulong.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out ulong result4))
				{
					result = result4;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(short))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (short.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out short result5))
				{
					result = result5;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(int))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out int result6))
				{
					result = result6;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(long))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (long.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out long result7))
				{
					result = result7;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(decimal))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result8))
				{
					result = result8;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(float))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (float.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out float result9))
				{
					result = result9;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(double))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double result10))
				{
					result = result10;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(byte))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (byte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out byte result11))
				{
					result = result11;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(sbyte))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (sbyte.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out sbyte result12))
				{
					result = result12;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(bool))
			{
				// For bool, two exact resource strings are matched before falling back to
				// bool.TryParse.
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (text.Equals(ResourceStrings2.DecodeString(1197406684)))
				{
					result = false;
				}
				else if (text.Equals(ResourceStrings2.DecodeString(1197406676)))
				{
					result = true;
				}
				else if (bool.TryParse(text, out bool result13))
				{
					result = result13;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else if (targetType == typeof(DateTime))
			{
				if (string.IsNullOrEmpty(text))
				{
					result = null;
				}
				else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result14))
				{
					result = result14;
				}
				else
				{
					result = ResourceStrings2.DecodeString(1197275678);
				}
			}
			else
			{
				result = text;
			}
			return result;
		}
		/// <summary>
		/// Only the first node is examined. A sequence that starts with a nothing element is
		/// treated as nothing even if more nodes follow, while an empty sequence or one starting
		/// with a non-element is not.
		/// </summary>
		private static bool IsNothingNodeSet(IEnumerable<XmlNode> nodes)
		{
			bool result;
			if (!(nodes.FirstOrDefault() is XmlElement firstElement))
			{
				result = false;
			}
			else
			{
				result = IsNothingElement(firstElement);
			}
			return result;
		}
		/// <summary>
		/// True only for an element whose namespace URI equals the resource-string namespace and
		/// whose local name equals the nothing name; both must match.
		/// </summary>
		private static bool IsNothingElement(XmlNode node)
		{
			bool result;
			if (!(node is XmlElement xmlElement))
			{
				result = false;
			}
			else if (xmlElement.NamespaceURI.Equals(ResourceStrings2.DecodeString(1197274521)) && xmlElement.LocalName.Equals(XPathNames.SimpleTypeElementNames.nothing.LocalName))
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Turns a .NET value into text for XPath. Null becomes an empty string, and strings pass
		/// through. Decimal, float and double use the invariant culture, so 1.5 gives "1.5" in any
		/// locale. Bool maps to one of two resource strings, DateTime goes through FormatDateTime,
		/// and anything else falls back to its own ToString.
		/// </summary>
		public static string ToXPathString(object value)
		{
			string result;
			if (value == null)
			{
				result = string.Empty;
			}
			else if (value is string)
			{
				result = (string)value;
			}
			else if (value is decimal)
			{
				result = ((decimal)value).ToString(CultureInfo.InvariantCulture);
			}
			else if (value is decimal?)
			{
				decimal? num = (decimal?)value;
				result = num.Value.ToString(CultureInfo.InvariantCulture);
			}
			else if (value is float)
			{
				result = ((float)value).ToString(CultureInfo.InvariantCulture);
			}
			else if (value is float?)
			{
				float? num2 = (float?)value;
				result = num2.Value.ToString(CultureInfo.InvariantCulture);
			}
			else if (value is double)
			{
				result = ((double)value).ToString(CultureInfo.InvariantCulture);
			}
			else if (value is double?)
			{
				double? num3 = (double?)value;
				result = num3.Value.ToString(CultureInfo.InvariantCulture);
			}
			else if (value is bool)
			{
				result = (((bool)value) ? ResourceStrings2.DecodeString(1197365366) : ResourceStrings2.DecodeString(1197365336));
			}
			else if (value is bool?)
			{
				bool? flag = (bool?)value;
				result = ((flag == null) ? null : (flag.Value ? ResourceStrings2.DecodeString(1197365366) : ResourceStrings2.DecodeString(1197365336)));
			}
			else if (value is DateTime)
			{
				// Unboxing the boxed DateTime into DateTime? always yields a value here, so .Value
				// does not throw.
				DateTime? dateTime = (DateTime?)value;
				result = FormatDateTime(dateTime.Value);
			}
			else if (value is DateTime?)
			{
				DateTime? dateTime2 = (DateTime?)value;
				result = (dateTime2 == null) ? null : FormatDateTime(dateTime2.Value);
			}
			else
			{
				result = value.ToString();
			}
			return result;
		}
		/// <summary>
		/// The format is chosen from Millisecond, Hour, Minute and Second. A nonzero millisecond
		/// selects the millisecond form. Otherwise hour, minute and second 0 (midnight) select the
		/// first form, and anything else selects the second.
		/// </summary>
		private static string FormatDateTime(DateTime date)
		{
			return (date.Millisecond == 0) ? ((date.Hour == 0 && date.Minute == 0 && date.Second == 0) ? date.ToString(ResourceStrings2.DecodeString(1197436137), CultureInfo.InvariantCulture) : date.ToString(ResourceStrings2.DecodeString(1197269897), CultureInfo.InvariantCulture)) : date.ToString(ResourceStrings2.DecodeString(1197269911), CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Returns a fixed example value for string, double and bool only; any other type, for
		/// example int, gives null.
		/// </summary>
		public static object GetSampleValue(Type type)
		{
			object result;
			if (type == typeof(string))
			{
				result = ResourceStrings2.DecodeString(1197270001);
			}
			else if (type == typeof(double))
			{
				result = 12.2;
			}
			else if (type == typeof(bool))
			{
				result = true;
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// An iterator, so the null and kind checks run on the first MoveNext, not when
		/// GetEnumerator is called. The null check comes first so that a null scalar gets its own
		/// message. Each node is rewrapped through Create, so a nothing element inside a node set
		/// is yielded as a null scalar.
		/// </summary>
		public IEnumerator<XPathValue> GetEnumerator()
		{
			if (IsNull())
			{
				throw new Exception(ResourceStrings2.DecodeString(1197276612));
			}
            if (GetKind() != XPathResultType3.NodeSet)
            {
	            throw new Exception(ResourceStrings2.DecodeString(1197276420));
            }
			foreach (XmlNode node in GetNodes())
			{
				yield return Create(node);
			}
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		public override string ToString()
		{
			string result;
			switch (GetKind())
			{
				case XPathResultType3.ScalarValue:
				{
                    string s = rawValue as string;
                    if (s == null)
                    {
	                    if (rawValue == null)
	                    {
		                    result = string.Empty;
	                    }
	                    else
	                    {
		                    string text = rawValue.ToString() ?? string.Empty;
		                    result = text;
	                    }
                    }
                    else
                    {
	                    // Strings longer than 30 characters are cut to their first 30 and followed
	                    // by a resource-string suffix; a 45-character string shows 30 characters
	                    // plus the suffix.
	                    string text2 = (s.Length <= 30) ? s : (s.Substring(0, 30) + ResourceStrings2.DecodeString(1197269954));
	                    result = text2;
                    }
                    break;
				}
				
                case XPathResultType3.NodeSet:
                {
	                if (rawValue == null)
	                {
		                result = string.Empty;
	                }
	                else
	                {
		                if (!(rawValue is XmlNode xmlNode))
		                {
			                if (!(rawValue is IEnumerable<XmlNode> source))
			                {
				                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197269650), rawValue.GetType()));
			                }
			                // A sequence shows the first node's name and the node count, which
			                // enumerates the whole sequence, or a fixed resource string when it is
			                // empty.
			                string text = source.Any() ? string.Format(ResourceStrings2.DecodeString(1197369139), source.First().Name, source.Count()) : ResourceStrings2.DecodeString(1197269975);
			                result = text;
		                }
		                else
		                {
			                // A single stored node shows its name followed by a resource-string
			                // suffix.
			                string text = xmlNode.Name + ResourceStrings2.DecodeString(1197269977);
			                result = text;
		                }
	                }
                    break;
                }

				default:
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), ResourceStrings2.DecodeString(1197269557), GetKind()));
			}
			return result;
		}

		/// <summary>
		/// Holds an XmlNode, an IEnumerable&lt;XmlNode&gt;, any other scalar object, or null,
		/// matching resultType as set by the constructor.
		/// </summary>
		private object rawValue;

		private readonly XPathResultType3 resultType;

		/// <summary>
		/// Sorts the input by runtime type. An XmlNode or IEnumerable&lt;XmlNode&gt; becomes a node
		/// set, unless it is or begins with a nothing element, which is stored as a null scalar.
		/// Everything else, including null and strings, is stored as a scalar. A collection that
		/// implements only the non-generic IEnumerable is not a node set here.
		/// </summary>
		private XPathValue(object value)
		{
			if (value is XmlNode xmlNode)
			{
				if (IsNothingElement(xmlNode))
				{
					rawValue = null;
					resultType = XPathResultType3.ScalarValue;
				}
				else
				{
					rawValue = xmlNode;
					resultType = XPathResultType3.NodeSet;
				}
			}
			else if (value is IEnumerable<XmlNode> enumerable)
			{
				if (IsNothingNodeSet(enumerable))
				{
					rawValue = null;
					resultType = XPathResultType3.ScalarValue;
				}
				else
				{
					rawValue = enumerable;
					resultType = XPathResultType3.NodeSet;
				}
			}
			else if (value == null)
			{
				rawValue = null;
				resultType = XPathResultType3.ScalarValue;
			}
			else
			{
				rawValue = value;
				resultType = XPathResultType3.ScalarValue;
			}
		}

		/// <summary>
		/// Built once and returned by GetNull, so every call shares the same null scalar.
		/// </summary>
		private static readonly XPathValue NullValue = new XPathValue(null);

		/// <summary>
		/// Array.Empty gives one shared empty array, and IsNothingNodeSet is false for it, so the
		/// value keeps the NodeSet kind.
		/// </summary>
		private static readonly XPathValue EmptyNodeSet = new XPathValue(Array.Empty<XmlNode>());

		/// <summary>
		/// Returns the same text as ToString, including its truncation and node-name forms.
		/// </summary>
		private string ToDisplayString()
		{
			return ToString();
		}
	}
}
