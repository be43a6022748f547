/*
 * Collects several small internal types that do not call one another. The largest is a deflate
 * front end whose state bit field drives header, flush and finish output around an engine and a
 * pending-bit buffer. The others are a fixed three-field formula record type, a validator that
 * turns children's broken rules into one parent rule, string builders for call and selector nodes,
 * a byte-level copy and compare of an OpenXML data part, a sequential reader of per-item records
 * followed by 16-bit codes, and holders of XML names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Utilities;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.PowerFx.Types;

/// <summary>
/// Fixed record type with three fields: two strings and one boolean.
/// </summary>
internal sealed class FormulaRecordType : RecordType
{
	public override string UserVisibleTypeName
	{
		get
		{
			return ResourceStrings2.DecodeString(1197425052);
		}
	}

	public override IEnumerable<string> FieldNames
	{
		get
		{
			return new ReadOnlyList<string>(new string[3]
			{
				ResourceStrings2.DecodeString(1197425147),
				ResourceStrings2.DecodeString(1197425166),
				ResourceStrings2.DecodeString(1197425096)
			});
		}
	}

	private FormulaRecordType()
	{
	}

	public static FormulaRecordType Create()
	{
		return new FormulaRecordType();
	}

	/// <summary>
	/// Unknown field names set type to null and return false.
	/// </summary>
	public override bool TryGetFieldType(string fieldName, [NotNullWhen(true)] out FormulaType type)
	{
		if (fieldName == ResourceStrings2.DecodeString(1197425147))
		{
			type = FormulaType.String;
		}
		else if (fieldName == ResourceStrings2.DecodeString(1197425166))
		{
			type = FormulaType.String;
		}
		else
		{
			type = ((fieldName == ResourceStrings2.DecodeString(1197425096)) ? FormulaType.Boolean : null);
		}
		return type != null;
	}

	/// <summary>
	/// Every FormulaRecordType instance is equal to every other. Any other RecordType is equal when
	/// its field-name set matches, regardless of field types or order.
	/// </summary>
	public override bool Equals(object other)
	{
		if (other is FormulaRecordType)
		{
			return true;
		}
		RecordType recordType = other as RecordType;
		if (recordType != null)
		{
			HashSet<string> hashSet = new HashSet<string>(recordType.FieldNames);
			return hashSet.SetEquals(FieldNames);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return UserVisibleTypeName.GetHashCode();
	}
}
/// <summary>
/// Lifts the worst severity among a row's children into a single broken rule on the row, named by
/// ruleName and worded with columnName.
/// </summary>
internal sealed class ChildRuleValidator<T0, T1> : IValidator where T0 : ModelObject where T1 : ModelObject
{
	private readonly string name;

	private readonly string displayName;

	private readonly Func<T0, IEnumerable<T1>> selector;

	private ChildRuleValidator(string ruleName, string columnName, Func<T0, IEnumerable<T1>> get)
	{
		name = ruleName;
		displayName = columnName;
		selector = get;
	}

	public static ChildRuleValidator<T0, T1> Create(string ruleName, string columnName, Func<T0, IEnumerable<T1>> get)
	{
		return new ChildRuleValidator<T0, T1>(ruleName, columnName, get);
	}

	public string GetRuleName()
	{
		return name;
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public Func<T0, IEnumerable<T1>> GetSelector()
	{
		return selector;
	}

	IEnumerable<BrokenValidationRule> IValidator.Validate(ICopyableElement row, string ruleName)
	{
		// A blank ruleName runs this validator. A non-blank one runs it only when it equals this
		// rule's name exactly (ordinal, case-sensitive).
		if (!string.IsNullOrWhiteSpace(ruleName) && !GetRuleName().Equals(ruleName))
		{
			yield break;
		}
		// The row must be a T0, or the cast throws InvalidCastException.
		if (TryValidate((T0)(object)row, out BrokenValidationRule brokenValidationRule))
		{
			yield return brokenValidationRule;
		}
	}

	private bool TryValidate(T0 row, out BrokenValidationRule brokenValidationRule)
	{
		// The selector's sequence is enumerated twice, by this loop and by SelectMany, so it must
		// yield the same children each time.
		IEnumerable<T1> children = GetSelector().Invoke(row);
		foreach (T1 child in children)
		{
			// Asks each child to evaluate all of its own rules (empty name) before their broken
			// rules are collected below.
			child.GetBrokenValidationRulesFor(string.Empty);
		}
		// With no broken rules among the children, nothing is reported for this row.
		if (!BrokenValidationRule.TryGetHighestBrokenValidationRuleSeverity(children.SelectMany((T1 h) => h.GetBrokenValidationRules()), out var brokenRuleSeverity))
		{
			brokenValidationRule = null;
			return false;
		}
		string text;
		switch (brokenRuleSeverity)
		{
		case BrokenRuleSeverity.Error:
			text = ResourceStrings2.DecodeString(1197263361) + GetDisplayName() + ResourceStrings2.DecodeString(1197263380);
			break;
		case BrokenRuleSeverity.Warning:
			text = ResourceStrings2.DecodeString(1197263361) + GetDisplayName() + ResourceStrings2.DecodeString(1197263480);
			break;
		case BrokenRuleSeverity.Information:
			text = ResourceStrings2.DecodeString(1197263361) + GetDisplayName() + ResourceStrings2.DecodeString(1197263426);
			break;
		default:
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), ResourceStrings2.DecodeString(1197271986), brokenRuleSeverity));
		}
		brokenValidationRule = new BrokenValidationRule(GetRuleName(), text, brokenRuleSeverity);
		return true;
	}
}
internal sealed class NameValueItem
{
	internal readonly string Name;

	/// <summary>
	/// Name is fixed by the constructor; only Value can change later.
	/// </summary>
	internal string Value;

	internal NameValueItem()
	{
	}

	internal NameValueItem(string name)
		: this()
	{
		Name = name;
	}

	internal NameValueItem(string name, string value)
		: this(name)
	{
		Value = value;
	}
}
/// <summary>
/// State is a bit field: 1 means a dictionary is set, 4 means flush requested, 8 means finish
/// requested and 16 means the header is written. So 20 is a pending sync flush, 28 a pending finish
/// and 30 finished.
/// </summary>
internal sealed class Deflater
{
	private int level;

	private bool noWrap;

	private int state;

	private long totalOut;

	private DeflaterPending pending;

	private DeflaterEngine engine;

	public Deflater()
		: this(-1, noWrap: false)
	{
	}

	public Deflater(int level)
		: this(level, noWrap: false)
	{
	}

	public Deflater(int level, bool noWrap)
	{
		// -1 selects the default level 6; any other value must be 0 to 9.
		if (level == -1)
		{
			level = 6;
		}
		else if (level < 0 || level > 9)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.DecodeString(1197363066));
		}
		pending = new DeflaterPending();
		engine = new DeflaterEngine(pending);
		this.noWrap = noWrap;
		SetDictionary(DeflateStrategy.Default);
		SetLevel(level);
		Reset();
	}

	public void Reset()
	{
		// Raw (noWrap) output starts at 16 so no zlib header or dictionary ID is ever written.
		state = (noWrap ? 16 : 0);
		totalOut = 0L;
		pending.Reset();
		engine.Reset();
	}

	public int GetAdler()
	{
		return engine.Adler;
	}

	public long GetTotalOutput()
	{
		return totalOut;
	}

	public long GetTotalInput()
	{
		return engine.TotalIn;
	}

	public void RequestSyncFlush()
	{
		state |= 4;
	}

	public void RequestFullFlush()
	{
		// Sets both 4 and 8, so the next Deflate calls finish the stream and further SetInput
		// calls throw.
		state |= 12;
	}

	public bool IsFinished()
	{
		// Needs both the finished state and an empty pending buffer, since trailer bytes may still
		// be waiting for output space.
		return state == 30 && pending.IsFlushed;
	}

	public bool NeedsInput()
	{
		return engine.NeedsInput();
	}

	public void SetInput(byte[] buf)
	{
		SetInput(buf, 0, buf.Length);
	}

	public void SetInput(byte[] buf, int off, int len)
	{
		// Input is refused once finishing has been requested.
		if ((state & 8) != 0)
		{
			throw new InvalidOperationException(ResourceStrings2.DecodeString(1197363057));
		}
		engine.SetInput(buf, off, len);
	}

	public void SetLevel(int level)
	{
		if (level == -1)
		{
			level = 6;
		}
		else if (level < 0 || level > 9)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.DecodeString(1197363027));
		}
		// Forwarded to the engine only when the level actually changes.
		if (this.level != level)
		{
			this.level = level;
			engine.SetLevel(level);
		}
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetDictionary(DeflateStrategy strategy)
	{
		engine.Strategy = strategy;
	}

	public int Deflate(byte[] output)
	{
		return Deflate(output, 0, output.Length);
	}

	public int Deflate(byte[] output, int offset, int length)
	{
		int origLength = length;
		if (state == 127)
		{
			throw new InvalidOperationException(ResourceStrings2.DecodeString(1197362350));
		}
		if (state < 16)
		{
			// Builds the two-byte zlib header: 0x78 in the high byte, compression level in bits
			// 6–7 and the dictionary flag at bit 5. Example: level 6 gives (6-1)>>1 = 2, so 0x7880
			// = 30848. 30848 % 31 = 3, so 28 is added, giving 0x789C.
			int header = 30720;
			// Level 0 gives -1 and is clamped to 3, as are levels 9 and above.
			int levelFlags = level - 1 >> 1;
			if (levelFlags < 0 || levelFlags > 3)
			{
				levelFlags = 3;
			}
			header |= levelFlags << 6;
			if ((state & 1) != 0)
			{
				header |= 32;
			}
			// Pads the low bits so the whole 16-bit value is divisible by 31.
			header += 31 - header % 31;
			pending.WriteShortMSB(header);
			if ((state & 1) != 0)
			{
				// With a dictionary, its Adler value follows the header, and the checksum is
				// restarted for the data.
				int adler = engine.Adler;
				engine.ResetAdler();
				pending.WriteShortMSB(adler >> 16);
				pending.WriteShortMSB(adler & 0xFFFF);
			}
			// Marks the header written, keeps any flush or finish request, and drops the
			// dictionary bit.
			state = 16 | (state & 0xC);
		}
		// Each pass first moves pending bytes to the caller's buffer, then lets the engine produce
		// more. It stops when the buffer is full or the stream is finished, and returns the number
		// of bytes written.
		while (true)
		{
			int count = pending.Flush(output, offset, length);
			offset += count;
			totalOut += count;
			length -= count;
			if (length == 0 || state == 30)
			{
				break;
			}
			if (engine.Deflate((state & 4) != 0, (state & 8) != 0))
			{
				continue;
			}
			// Engine idle with no flush or finish pending means it needs more input.
			if (state == 16)
			{
				return origLength - length;
			}
			if (state == 20)
			{
				if (level != 0)
				{
					// Writes 10-bit empty fixed-Huffman blocks until the bits to the next byte
					// boundary plus 8 are covered. Example: BitCount 3 gives 8 + 5 = 13, so two
					// blocks (20 bits) are written. Then the flush request is cleared.
					for (int neededBits = 8 + (-pending.BitCount & 7); neededBits > 0; neededBits -= 10)
					{
						pending.WriteBits(2, 10);
					}
				}
				state = 16;
			}
			else if (state == 28)
			{
				// The trailer must start on a byte boundary. Wrapped streams then get the 4-byte
				// Adler checksum, most significant half first.
				pending.AlignToByte();
				if (!noWrap)
				{
					int adler = engine.Adler;
					pending.WriteShortMSB(adler >> 16);
					pending.WriteShortMSB(adler & 0xFFFF);
				}
				state = 30;
			}
		}
		return origLength - length;
	}

	public void SetInitialData(byte[] b)
	{
		SetInitialData(b, 0, b.Length);
	}

	public void SetInitialData(byte[] b, int off, int len)
	{
		// Allowed only on a fresh wrapped deflater, before any header or flush. Raw mode starts at
		// 16 and always throws here.
		if (state != 0)
		{
			throw new InvalidOperationException();
		}
		state = 1;
		engine.SetDictionary(b, off, len);
	}
}
internal sealed class FunctionCallNode
{
	private string name;

	private ArgumentList arguments;

	public FunctionCallNode()
	{
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string _name)
	{
		name = _name;
	}

	public ArgumentList GetArguments()
	{
		return arguments;
	}

	public void SetArguments(ArgumentList _exp)
	{
		arguments = _exp;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		string value = name;
		stringBuilder.AppendFormat(ResourceStrings2.DecodeString(1197323189), value);
		if (arguments != null)
		{
			bool first = true;
			foreach (FunctionArgument argument in arguments.GetTerms())
			{
				if (first)
				{
					first = false;
				}
				else if (!argument.GetText().EndsWith(ResourceStrings2.DecodeString(1197406700)))
				{
					stringBuilder.Append(ResourceStrings2.DecodeString(1197406310));
				}
				bool quote = false;
				if (argument.GetValueKind() == ValueKind.String && !argument.GetText().EndsWith(ResourceStrings2.DecodeString(1197406700)))
				{
					quote = true;
				}
				if (quote)
				{
					stringBuilder.Append('\'');
				}
				stringBuilder.Append(argument.ToString());
				if (quote)
				{
					stringBuilder.Append('\'');
				}
			}
		}
		stringBuilder.Append(')');
		return stringBuilder.ToString();
	}
}
internal sealed class TokenSequence
{
	private List<CssSelectorPart> items = new List<CssSelectorPart>();

	public TokenSequence()
	{
	}

	public List<CssSelectorPart> GetItems()
	{
		return items;
	}

	/// <summary>
	/// Stores the caller's list itself, so later changes to that list show here.
	/// </summary>
	public void SetItems(List<CssSelectorPart> _props)
	{
		items = _props;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		bool first = true;
		// Parts are joined by single spaces, with no leading or trailing space.
		foreach (CssSelectorPart item in items)
		{
			if (first)
			{
				first = false;
			}
			else
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(item.ToString());
		}
		return stringBuilder.ToString();
	}
}
internal sealed class ArgumentDefinition
{
	private string name;

	private ArgumentList value;

	private bool optional;

	public ArgumentDefinition()
	{
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string _name)
	{
		name = _name;
	}

	public bool IsOptional()
	{
		return optional;
	}

	public void SetOptional(bool _exclude)
	{
		optional = _exclude;
	}

	public ArgumentList GetValue()
	{
		return value;
	}

	public void SetValue(ArgumentList _exp)
	{
		value = _exp;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// SetValue must have been called first, since value.ToString() is called directly.
		// Optional definitions get an extra marker string; others get an empty string.
		stringBuilder.AppendFormat(ResourceStrings2.DecodeString(1197322791), name, value.ToString(), optional ? ResourceStrings2.DecodeString(1197322805) : string.Empty);
		return stringBuilder.ToString();
	}
}
internal sealed class LineToRecord : EmfRecord
{
	private he.Point2 point;

	public LineToRecord(he.Point2 coordinatesPDF)
	{
		SetPoint(coordinatesPDF);
	}

	public override fo.EmfRecordType GetRecordType()
	{
		return fo.EmfRecordType.EMR_LINETO;
	}

	public override uint GetRecordSize()
	{
		// Fixed EMF size: 4-byte type, 4-byte size and an 8-byte point.
		return 16u;
	}

	public he.Point2 GetPoint()
	{
		return point;
	}

	private void SetPoint(he.Point2 value)
	{
		point = value;
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.DecodeString(1197388176), GetPoint());
	}
}
internal sealed class DataPartContent
{
	private string contentType;

	private byte[] data;

	private DataPart dataPart;

	public List<RelationshipEntry> Relationships = new List<RelationshipEntry>();

	/// <summary>
	/// Reads the whole part into memory. ReadExactly throws if the stream ends early. The dataPart
	/// field is not set here, so GetDataPart returns null until SetDataPart is called.
	/// </summary>
	public DataPartContent(DataPart dataPart)
	{
		SetContentType(dataPart.ContentType);
		using Stream stream = dataPart.GetStream(FileMode.Open, FileAccess.Read);
		SetData(new byte[stream.Length]);
		stream.ReadExactly(GetData(), 0, (int)stream.Length);
	}

	private string GetContentType()
	{
		return contentType;
	}

	private void SetContentType(string value)
	{
		contentType = value;
	}

	private byte[] GetData()
	{
		return data;
	}

	private void SetData(byte[] value)
	{
		data = value;
	}

	public DataPart GetDataPart()
	{
		return dataPart;
	}

	public void SetDataPart(DataPart value)
	{
		dataPart = value;
	}

	/// <summary>
	/// Appends without checking for duplicate relationship IDs.
	/// </summary>
	public void AddRelationship(OpenXmlPart part, string relId, string link)
	{
		List<RelationshipEntry> list = Relationships;
		RelationshipEntry entry = new RelationshipEntry();
		entry.SetPart(part);
		entry.SetRelationshipId(relId);
		entry.SetRelationshipType(link);
		list.Add(entry);
	}

	public void Save(DataPart dataPart)
	{
		using Stream stream = dataPart.GetStream(FileMode.Create, FileAccess.ReadWrite);
		stream.Write(GetData(), 0, GetData().GetUpperBound(0) + 1);
	}

	/// <summary>
	/// Compares content type, then length, then each byte. Relationships are not compared.
	/// </summary>
	public bool ContentEquals(DataPartContent rightImagePart)
	{
		if (GetContentType() != rightImagePart.GetContentType())
		{
			return false;
		}
		if (GetData().GetLongLength(0) != rightImagePart.GetData().GetLongLength(0))
		{
			return false;
		}
		long longLength = GetData().GetLongLength(0);
		byte[] left = GetData();
		byte[] right = rightImagePart.GetData();
		for (long i = 0L; i < longLength; i++)
		{
			if (left[i] != right[i])
			{
				return false;
			}
		}
		return true;
	}
}
internal static class DocumentXmlNames
{
	public static readonly XNamespace MainNamespace = (XNamespace)ResourceStrings2.DecodeString(1197328985);

	public static readonly XName ElementName = MainNamespace + ResourceStrings2.DecodeString(1197329328);

	public static readonly XName AttributeName = MainNamespace + ResourceStrings2.DecodeString(1197405818);

	public static readonly XName RelationshipId = MainNamespace + ResourceStrings2.DecodeString(1197329282);

	public static readonly XName Key = MainNamespace + ResourceStrings2.DecodeString(1197246059);
}
internal sealed class ResourceBufferLoader : BinaryRecord2
{
	public ResourceItem[] Items;

	public short[] Codes;

	public ResourceBufferLoader(RecordSource wr, BinaryDataReader fib)
		: base(wr, ResourceStrings2.DecodeString(1197440361))
	{
		Initialize(fib);
	}

	/// <summary>
	/// Leaves Items and Codes null when either source table is missing. Reads itemCount records
	/// first, then NumGlyphs minus itemCount 16-bit codes, in that order from the same reader.
	/// Codes stays null when that difference is zero or negative.
	/// </summary>
	public void Initialize(BinaryDataReader fib)
	{
		try
		{
			ResourceHeader header = Source.MaxpTable;
			ResourceCounter counter = Source.HheaTable;
			if (header == null || counter == null)
			{
				return;
			}
			int itemCount = counter.HorizontalMetricCount;
			int codeCount = header.NumGlyphs - itemCount;
			Items = new ResourceItem[itemCount];
			for (int i = 0; i < itemCount; i++)
			{
				Items[i] = new ResourceItem(Source, fib);
			}
			if (codeCount <= 0)
			{
				return;
			}
			Codes = new short[codeCount];
			for (int i = 0; i < codeCount; i++)
			{
				Codes[i] = fib.ReadInt16();
			}
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException(ErrorMessages.InvalidTableData(), ex);
		}
	}
}
internal sealed class ValueToken : SizedBlock
{
	private string text;

	private int count;

	/// <summary>
	/// Tells an explicit count of 0 apart from no count given, since count defaults to 0 either
	/// way.
	/// </summary>
	private bool hasCount;

	internal ValueToken(int level, string toc_name)
		: base(level)
	{
		text = toc_name;
		hasCount = false;
		count = 0;
	}

	internal ValueToken(int level, string toc_name, int section)
		: base(level)
	{
		hasCount = true;
		count = section;
		text = toc_name;
	}

	internal string GetText()
	{
		return text;
	}

	internal bool HasExplicitCount()
	{
		return hasCount;
	}

	internal int GetCount()
	{
		return count;
	}
}
internal static class ExtensionXmlNames
{
	public static readonly XNamespace ExtensionNamespace = (XNamespace)ResourceStrings2.DecodeString(1197328850);

	public static readonly XName ExtensionName = ExtensionNamespace + ResourceStrings2.DecodeString(1197328669);
}
