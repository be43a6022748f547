/*
 * Holds the outcome of an XPath query: a single DxsValue, a list of DxsNode, or null, with
 * diagnostics kept by the Result base. Instances come only from the three factories, and an
 * erroneous result always has a null value. Callers branch on Kind, then read through
 * AsScalarValue or AsNodeSet. TypeCoercionTargetType and the two Is flags report the .NET type a
 * result would convert to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
	internal class XPathResult : Result
	{
		private XPathResult(object value, IList<Diagnostic> diagnostics) : base(diagnostics)
		{
			switch (value)
			{
				case DxsValue dxsValue:
					Value = dxsValue;
					break;

				case IList<DxsNode> dxsNodes:
					Value = dxsNodes.ToReadOnlyCollection();
					break;

				case null:
					Value = (object)null;
					break;

				default:
					throw new Exception($"Unexpected XPath query result type {value.GetType()}.");
			}
		}

		/// <summary>
		/// Both plain and nullable forms are listed because a DataType may be either. Any type
		/// outside this set, such as DateTime or string, gives false.
		/// </summary>
		private static HashSet<Type> _numericTypes = new HashSet<Type>
		{
			typeof(byte),
			typeof(sbyte),
			typeof(short),
			typeof(ushort),
			typeof(int),
			typeof(uint),
			typeof(long),
			typeof(ulong),
			typeof(float),
			typeof(double),
			typeof(decimal),
			typeof(byte?),
			typeof(sbyte?),
			typeof(short?),
			typeof(ushort?),
			typeof(int?),
			typeof(uint?),
			typeof(long?),
			typeof(ulong?),
			typeof(float?),
			typeof(double?),
			typeof(decimal?)
		};

		internal static XPathResult CreateCorrect(IList<DxsNode> dxsNodes)               => new XPathResult(dxsNodes, null);
		internal static XPathResult CreateCorrect(DxsValue dxsValue)                     => new XPathResult(dxsValue, null);
		/// <summary>
		/// The value is null, so Kind reports Empty for an erroneous result just as for
		/// CreateCorrect given a null list. Check the diagnostics to tell the two apart.
		/// </summary>
		internal static XPathResult CreateErroneous(params Diagnostic[] diagnostics)     => new XPathResult(null,     diagnostics);

		internal object Value { get; }

		public XPathResultKind Kind =>
			Value switch
			{
				DxsValue _                            => XPathResultKind.ScalarValue,
				IEnumerable<DxsNode> _                => XPathResultKind.NodeSet,
				null                                  => XPathResultKind.Empty,
				var _                                 => throw new Exception($"Unexpected XPath query result type {Value.GetType()}."),
			};

		internal DxsValue AsScalarValue =>
			Value as DxsValue ?? throw new Exception(
				$"{nameof(XPathResult)} value is not a scalar CyledexXmlSchema value but {Kind} instead.");

		internal IList<DxsNode> AsNodeSet =>
			Value as IList<DxsNode> ?? throw new Exception(
				$"{nameof(XPathResult)} value is not a CyledexXmlSchema node but {Kind} instead.");

		/// <summary>
		/// A node set takes the type of its first node only. For example, nodes typed int? then
		/// string give int?, so IsResultNumericValue is true. An empty set or a null first node
		/// yields null, and both Is flags then return false.
		/// </summary>
		public Type TypeCoercionTargetType =>
			Value switch
			{
				DxsValue scalar                       => scalar.DataType,
				IEnumerable<DxsNode> nodeSet          => nodeSet?.FirstOrDefault()?.DataType,
				null                                  => (Type)null,
				var _                                 => throw new Exception($"Unexpected XPath query result type {Value.GetType()}."),
			};

		internal bool IsResultNumericValue =>
			this.TypeCoercionTargetType is Type resultType
					? _numericTypes.Contains(resultType)
					: false;

		internal bool IsResultDateTimeValue =>
			this.TypeCoercionTargetType is Type resultType
				? (resultType == typeof(DateTime) ||
					resultType == typeof(DateTime?))
				: false;

		public override string ToString()
		{
			if (IsErroneous)
				return "XPath query could not be evaluated for the following reason (above): " + this.Diagnostics[0].Message;

			// For a node set, type names are joined with null names dropped; for example, nodes
			// typed String and Int32 give "String, Int32".
			return Value switch
			{
				DxsValue scalar                => scalar.DataType?.Name ?? "unknown",
				IEnumerable<DxsNode> nodeSet   => string.Join(", ", nodeSet.Select(dn => dn?.DataType?.Name).Where(a => a != null).ToArray()),
				null                           => "null",
				var _                          => throw new Exception($"Unexpected XPath query result type {Value.GetType()}."),
			};
		}
	}
}
