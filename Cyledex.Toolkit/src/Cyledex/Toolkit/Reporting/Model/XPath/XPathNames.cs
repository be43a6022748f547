/*
 * Lookup table of XML names and XPath function names for the reporting model. Each nested class
 * pairs one namespace string with the names built in that namespace. MethodNames.Cfx holds plain
 * local-name strings, and every other class holds XName values. XName.Get atomizes names, so each
 * field is the same instance as any other XName built from the same namespace and local name.
 * Changing a namespace constant changes every name derived from it.
 */
using System.Xml.Linq;

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
	/// <summary>
	/// Holds only nested classes. Two fields with the same local name in different nested classes
	/// are different XNames, because their namespaces differ.
	/// </summary>
	internal static class XPathNames
	{
		/// <summary>
		/// Field names here do not follow the case of the local names: languages holds Languages,
		/// language holds Language, and _language holds language. Look a name up by its string
		/// literal, not by its field name.
		/// </summary>
		internal static class AxTemplateNames
		{
			/// <summary>
			/// Every XName in this class is built from this string. XName equality compares the
			/// namespace exactly, so a document whose namespace is spelled any other way matches
			/// none of these names.
			/// </summary>
			public const string                  TemplateNamespace    = "http://schemas.cyledex.com/dynamics-ax/templates";
			public static readonly XName  dataSourcePackage    = XName.Get(@"DataSourcePackage",    TemplateNamespace);
			public static readonly XName  _uri                 = XName.Get(@"uri",                  TemplateNamespace);
			public static readonly XName  ssrsReportInfo       = XName.Get(@"SsrsReportInfo",       TemplateNamespace);
			public static readonly XName  _reportId            = XName.Get(@"reportId",             TemplateNamespace);
			public static readonly XName  _reportGroupId       = XName.Get(@"reportGroupId",        TemplateNamespace);
			public static readonly XName  _dataSourceProviderClassName = XName.Get(@"dataSourceProviderClassName", TemplateNamespace);
			public static readonly XName  _dataSectionType     = XName.Get(@"dataSectionType",      TemplateNamespace);
			public static readonly XName  _erModelMappingGuid  = XName.Get(@"erModelMappingGuid",   TemplateNamespace);
			public static readonly XName  _erModelMappingName  = XName.Get(@"erModelMappingName",   TemplateNamespace);
			public static readonly XName  _erDataModelGuid     = XName.Get(@"erDataModelGuid",      TemplateNamespace);
			public static readonly XName  _erDataModelName     = XName.Get(@"erDataModelName",      TemplateNamespace);
			public static readonly XName  _erSolutionGuid      = XName.Get(@"erSolutionGuid",       TemplateNamespace);
			public static readonly XName  _erSolutionName      = XName.Get(@"erSolutionName",       TemplateNamespace);
			public static readonly XName  _dataSourceType      = XName.Get(@"dataSourceType",       TemplateNamespace);
			public static readonly XName  languages            = XName.Get(@"Languages",            TemplateNamespace);
			public static readonly XName  _defaultLanguage     = XName.Get(@"defaultLanguage",      TemplateNamespace);
			/// <summary>
			/// Language and language differ only by case. XML names are case-sensitive, so these
			/// two fields never match the same node.
			/// </summary>
			public static readonly XName  language             = XName.Get(@"Language",             TemplateNamespace);
			public static readonly XName  labels               = XName.Get(@"Labels",               TemplateNamespace);
			public static readonly XName  label                = XName.Get(@"Label",                TemplateNamespace);
			public static readonly XName  _code                = XName.Get(@"code",                 TemplateNamespace);
			public static readonly XName  _name                = XName.Get(@"name",                 TemplateNamespace);
			public static readonly XName  _section             = XName.Get(@"section",              TemplateNamespace);
			public static readonly XName  text                 = XName.Get(@"Text",                 TemplateNamespace);
			public static readonly XName  _language            = XName.Get(@"language",             TemplateNamespace);
			/// <summary>
			/// Has the same local name as SimpleTypeElementNames._value but lives in a different
			/// namespace, so the two are not interchangeable.
			/// </summary>
			public static readonly XName  _value               = XName.Get(@"value",                TemplateNamespace);
		}

		/// <summary>
		/// NS is compared as an exact string like any other namespace, so a document must use it
		/// exactly as written here.
		/// </summary>
		internal static class cyledexdg
		{
			public const string NS = @"www.cyledex.com/datagrouping";
			/// <summary>
			/// A prefix plays no part in XName identity; only NS does. A document may bind any
			/// prefix to NS and still match Group and _Key.
			/// </summary>
			public const string PFX = @"cyledexdg";

			public static readonly XName Group = XName.Get(@"Group", NS);
			public static readonly XName _Key = XName.Get(@"Key", NS);
		}

		internal static class SimpleTypeElementNames
		{
			/// <summary>
			/// The identifier is _, and the @ does not change it. It is the namespace argument for
			/// each name below.
			/// </summary>
			public const string @_ = @"http://schemas.cyledex.com/data/simple-type-elements";

			public static readonly XName              str                  = XName.Get(@"str",              @_);
			public static readonly XName              dateTime             = XName.Get(@"dateTime",         @_);
			public static readonly XName              nothing              = XName.Get(@"nothing",          @_);
			/// <summary>
			/// Has local name value, the same as AxTemplateNames._value but in this namespace
			/// instead.
			/// </summary>
			public static readonly XName              _value               = XName.Get(@"value",            @_);
			public static readonly XName              _isListItem          = XName.Get(@"isListItem",       @_);
			public static readonly XName              gs1Data              = XName.Get(@"Gs1Data",          @_);
			public static readonly XName              gs1Element           = XName.Get(@"Gs1Element",       @_);
			public static readonly XName              _identifier          = XName.Get(@"identifier",       @_);
			public static readonly XName              _generateControlCharacter = XName.Get(@"generateControlCharacter", @_);
		}

		internal static class SchemaExtensionNames
		{
			public const string NS = @"http://schemas.cyledex.com/xml-schema-extensions";

			/// <summary>
			/// Lowercase label in this namespace. AxTemplateNames.label is Label in the template
			/// namespace, so neither can stand in for the other.
			/// </summary>
			public static readonly XName  label    = XName.Get(@"label",   NS);
			public static readonly XName  _refCode = XName.Get(@"refCode", NS);
			public static readonly XName  _text    = XName.Get(@"text",    NS);

			/// <summary>
			/// Built in the same namespace as label, _refCode and _text above.
			/// </summary>
			public static readonly XName  arrayEdt = XName.Get(@"arrayEdt",   NS);
		}

		/// <summary>Names of the toolkit's XPath extension functions, called with the prefix PFX bound to NS.</summary>
		internal static class MethodNames
		{
			/// <summary>
			/// Unlike the classes above, these are plain strings, not XNames. NS and PFX give the
			/// function namespace and its prefix, and each other constant is a function's local
			/// name.
			/// </summary>
			internal static class Cfx
			{
				public const string NS = @"http://schemas.cyledex.com/reporting/xpath-functions";
				public const string PFX = @"cfx";

				/// <summary>
				/// Each value is a case-sensitive local name and must be spelled exactly. AddDays,
				/// AddMonths and AddYears start with an uppercase letter, and every other function
				/// name here starts in lowercase.
				/// </summary>
				public const string AddDays = @"AddDays";
				public const string AddMonths = @"AddMonths";
				public const string AddYears = @"AddYears";
				public const string absolute = @"absolute";
				public const string asList = @"asList";
				public const string chr = @"chr";
				public const string coalesce = @"coalesce";
				public const string current = @"current";
				public const string currentItems = @"currentItems";
				public const string dataSource = @"dataSource";
				/// <summary>
				/// A function name string. SimpleTypeElementNames.dateTime is an XName with the
				/// same local name in another namespace.
				/// </summary>
				public const string dateTime = @"dateTime";
				public const string day = @"day";
				public const string decodeB64 = @"decodeB64";
				public const string download = @"download";
				public const string downloadB64 = @"downloadB64";
				public const string encodeB64 = @"encodeB64";
				public const string format = @"format";
				public const string gs1 = @"gs1";
				public const string gs1element = @"gs1element";
				public const string gs1print = @"gs1print";
				public const string hour = @"hour";
				public const string iif = @"iif";
				public const string indexof = @"indexof";
				public const string ison = @"ison";
				public const string join = @"join";
				/// <summary>
				/// A function name string, unrelated to the label XNames in AxTemplateNames and
				/// SchemaExtensionNames.
				/// </summary>
				public const string label = @"label";
				public const string lastItems = @"lastItems";
				public const string lower = @"lower";
				public const string millisecond = @"millisecond";
				public const string minute = @"minute";
				public const string month = @"month";
				public const string nodeIndex = @"nodeIndex";
				public const string none = @"none";
				public const string now = @"now";
				public const string replace = @"replace";
				public const string round = @"round";
				public const string rownumber = @"rownumber";
				public const string second = @"second";
				public const string skip = @"skip";
				public const string splitTokens = @"splitTokens";
				public const string take = @"take";
				public const string upper = @"upper";
				public const string value = @"value";
				public const string variable = @"variable";
				public const string year = @"year";
			}
		}
	}
}
