/*
 * Splits template text into alternating segments by scanning for open and close tags. It can then
 * render those segments back to one string, copying tagged segments and replacing the untagged
 * ones with numbered placeholders. Every Load, LoadFile and LoadText call goes through Parse,
 * which reads the whole input into source, closes the reader and runs Tokenize. Parse also keeps
 * the reader's encoding, which Save reuses. The same file holds a key/value splitter for
 * semicolon-separated strings, a delegating XML name table, a shared tracer, small holder types,
 * and static XML names whose namespaces and local names come from the string resource table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Splits "k1=v1;k2=v2" style text into pairs, keeping both their original order and a grouping by
/// key so that repeated keys are all kept.
/// </summary>
internal sealed class ConnectionStringParser
{
	internal readonly string ConnectionString;

	/// <summary>
	/// Every parsed pair in input order, including duplicates; GetPairs(null) returns this same
	/// list rather than a copy.
	/// </summary>
	private List<KeyValuePair<string, string>> pairs;

	/// <summary>
	/// Keys are stored trimmed and lower-cased, and lookups compare exactly, so callers must pass
	/// keys already in lower case to find them.
	/// </summary>
	private Dictionary<string, List<KeyValuePair<string, string>>> pairsByKey;

	internal ConnectionStringParser()
		: this((string)null)
	{
	}

	internal ConnectionStringParser(string connectionString)
	{
		ConnectionString = connectionString;
		pairs = new List<KeyValuePair<string, string>>();
		pairsByKey = new Dictionary<string, List<KeyValuePair<string, string>>>();
		Parse(connectionString);
	}

	internal static string GetValue(string connectionString, string key)
	{
		return new ConnectionStringParser(connectionString).GetFirstValue(key);
	}

	internal List<KeyValuePair<string, string>> GetPairs(string key)
	{
		if (key == null)
		{
			return pairs;
		}
		// An unknown key gives a fresh empty list, so callers can check Count without a null test.
		if (!pairsByKey.ContainsKey(key))
		{
			return new List<KeyValuePair<string, string>>();
		}
		return pairsByKey[key];
	}

	/// <summary>
	/// Returns the trimmed value of the first pair with this key. A key that is absent gives an
	/// empty string, not null. For "Data Source= x ;data source=y", the key "data source" returns
	/// "x".
	/// </summary>
	internal string GetFirstValue(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException();
		}
		List<KeyValuePair<string, string>> list = GetPairs(key);
		if (list.Count == 0)
		{
			return string.Empty;
		}
		return list[0].Value.Trim();
	}

	/// <summary>
	/// Clearing first lets a parser be re-filled without stale pairs; null input leaves both
	/// collections empty.
	/// </summary>
	private void Parse(string connectionString)
	{
		pairs.Clear();
		pairsByKey.Clear();
		if (connectionString == null)
		{
			return;
		}
		string[] array = connectionString.Split(new char[1] { ';' });
		foreach (string text in array)
		{
			// Only truly empty pieces, such as those from ";;" or a trailing ';', are skipped. A
			// piece of spaces still yields a pair with key "".
			if (text.Length == 0)
			{
				continue;
			}
			// The limit of 2 splits only at the first '=', so "a=b=c" gives key "a" and value
			// "b=c". A piece with no '=' gives an empty value.
			string[] array2 = text.Split(new char[1] { '=' }, 2);
			if (array2.Length != 0)
			{
				// The key is trimmed and lower-cased here, but the value is kept untrimmed; only
				// GetFirstValue trims it.
				KeyValuePair<string, string> keyValuePair = new KeyValuePair<string, string>(array2[0].Trim().ToLower(), (array2.Length >= 2) ? array2[1] : string.Empty);
				pairs.Add(keyValuePair);
				if (!pairsByKey.ContainsKey(keyValuePair.Key))
				{
					List<KeyValuePair<string, string>> value = new List<KeyValuePair<string, string>>();
					pairsByKey[keyValuePair.Key] = value;
				}
				pairsByKey[keyValuePair.Key].Add(keyValuePair);
			}
		}
	}
}

/// <summary>
/// Forwards every lookup to one System.Xml.NameTable, so strings added through any overload share a
/// single atomized pool.
/// </summary>
internal sealed class NameTableAdapter : XmlNameTable
{
	private NameTable nameTable = new NameTable();

	public override string Add(string key)
	{
		return nameTable.Add(key);
	}

	public override string Add(char[] key, int start, int length)
	{
		return nameTable.Add(key, start, length);
	}

	public override string Get(string value)
	{
		return nameTable.Get(value);
	}

	public override string Get(char[] key, int start, int length)
	{
		return nameTable.Get(key, start, length);
	}

	/// <summary>
	/// Looks the value up first and adds it only when Get returns null, so the same string instance
	/// comes back for equal text.
	/// </summary>
	internal string GetOrAdd(string value)
	{
		string text = Get(value);
		if (text == null)
		{
			return Add(value);
		}
		return text;
	}
}

internal sealed class Tracer
{
	internal static Tracer instance;

	public Tracer()
	{
	}

	/// <summary>
	/// Creates the shared instance on first use and returns that same object afterwards; Write
	/// always goes through it.
	/// </summary>
	internal static Tracer GetInstance()
	{
		if (instance == null)
		{
			instance = new Tracer();
		}
		return instance;
	}

	public static void Write(string category, string message)
	{
		GetInstance().WriteCore(category, message);
	}

	private void WriteCore(string category, string message)
	{
	}
}

internal sealed partial class TemplateDocument2
{
	private int currentChar;

	/// <summary>
	/// Together with scratch and segments, created once in the constructor and bound to this
	/// document. Parse empties pending and scratch before each load.
	/// </summary>
	internal SegmentList pending;

	/// <summary>
	/// The segment being measured by Tokenize. Its Start is fixed when it opens and its Length is
	/// set when the next tag or the end of source closes it.
	/// </summary>
	private Segment current;

	internal SegmentList segments;

	private int position;

	private int line;

	private int column;

	private ParserState state;

	/// <summary>
	/// Set only when Parse receives a StreamReader. Loading through LoadText leaves whatever an
	/// earlier load stored.
	/// </summary>
	private Encoding encoding;

	internal string source;

	internal SegmentList scratch;

	public string closeTag = StringResources.GetString(-1953174071);

	public string openTag = StringResources.GetString(-1953174080);

	public string trailer = StringResources.GetString(-1953213477);

	public string linePrefix = StringResources.GetString(-1953174021);

	private string placeholderFormat = StringResources.GetString(-1953174047);

	public TemplateDocument2()
	{
		pending = new SegmentList(this);
		scratch = new SegmentList(this);
		segments = new SegmentList(this);
	}

	/// <summary>
	/// Walks the segment list once. Text segments contribute their content, and each Code segment
	/// contributes linePrefix plus placeholderFormat filled with a counter. Each piece is followed
	/// by the same resource string. For Text, Code, Text, Code the counter gives 0 and then 1.
	/// </summary>
	public string Render()
	{
		string text = string.Empty;
		int num = 0;
		SegmentList.Enumerator enumerator = segments.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Segment item = enumerator.GetCurrent();
				switch (item.Kind)
				{
				case SegmentKind.Code:
					text = text + linePrefix + string.Format(placeholderFormat, num) + StringResources.GetString(-1953215739);
					num++;
					break;
				case SegmentKind.Text:
					text = text + ((TextSegment)item).GetContent() + StringResources.GetString(-1953215739);
					break;
				}
			}
		}
		finally
		{
			// The enumerator is disposed only if it implements IDisposable, so the cast is tested
			// rather than assumed.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return text;
	}

	public SegmentList GetPending()
	{
		return pending;
	}

	public SegmentList GetSegments()
	{
		return segments;
	}

	public Encoding GetEncoding()
	{
		return encoding;
	}

	public SegmentList GetScratch()
	{
		return scratch;
	}

	public TextSegment CreateText()
	{
		return (TextSegment)CreateSegment(SegmentKind.Text);
	}

	public CodeSegment CreateCode()
	{
		return (CodeSegment)CreateSegment(SegmentKind.Code);
	}

	/// <summary>
	/// Each Load and LoadFile overload only builds a StreamReader with the given options and passes
	/// it to Parse.
	/// </summary>
	public void Load(Stream stream)
	{
		Parse(new StreamReader(stream));
	}

	public void Load(Stream stream, bool detectEncoding)
	{
		Parse(new StreamReader(stream, detectEncoding));
	}

	public void Load(Stream stream, Encoding encoding)
	{
		Parse(new StreamReader(stream, encoding));
	}

	public void Load(Stream stream, Encoding encoding, bool detectEncoding)
	{
		Parse(new StreamReader(stream, encoding, detectEncoding));
	}

	public void Load(Stream stream, Encoding encoding, bool detectEncoding, int bufferSize)
	{
		Parse(new StreamReader(stream, encoding, detectEncoding, bufferSize));
	}

	public void LoadFile(string path)
	{
		Parse(new StreamReader(path));
	}

	public void LoadFile(string path, bool detectEncoding)
	{
		Parse(new StreamReader(path, detectEncoding));
	}

	public void LoadFile(string path, Encoding encoding)
	{
		Parse(new StreamReader(path, encoding));
	}

	public void LoadFile(string path, Encoding encoding, bool detectEncoding)
	{
		Parse(new StreamReader(path, encoding, detectEncoding));
	}

	public void LoadFile(string path, Encoding encoding, bool detectEncoding, int bufferSize)
	{
		Parse(new StreamReader(path, encoding, detectEncoding, bufferSize));
	}

	public void Parse(TextReader reader)
	{
		pending.Clear();
		scratch.Clear();
		// Only a StreamReader exposes an encoding; for other readers the stored encoding is left
		// unchanged.
		StreamReader streamReader = reader as StreamReader;
		if (streamReader != null)
		{
			encoding = streamReader.CurrentEncoding;
		}
		source = reader.ReadToEnd();
		// Closing a StreamReader also closes its underlying stream, so a stream passed to Load
		// cannot be read again afterwards.
		reader.Close();
		Tokenize();
	}

	public void LoadText(string text)
	{
		Parse(new StringReader(text));
	}

	public void Save(Stream stream)
	{
		// Uses the encoding kept from the last stream load, or UTF-8 when none was kept. This
		// writer is not disposed here, so the caller's stream stays open.
		StreamWriter streamWriter = new StreamWriter(stream, GetWriteEncoding());
		Save(streamWriter);
	}

	public void Save(Stream stream, Encoding encoding)
	{
		StreamWriter streamWriter = new StreamWriter(stream, encoding);
		Save(streamWriter);
	}

	public void SaveFile(string path)
	{
		using (StreamWriter streamWriter = new StreamWriter(path, append: false, GetWriteEncoding()))
		{
			Save(streamWriter);
		}
	}

	public void SaveFile(string path, Encoding encoding)
	{
		using (StreamWriter streamWriter = new StreamWriter(path, append: false, encoding))
		{
			Save(streamWriter);
		}
	}

	/// <summary>
	/// Only flushes the writer. The Stream overloads hand their new StreamWriter here without
	/// disposing it, while the file overloads dispose theirs afterwards.
	/// </summary>
	public void Save(StreamWriter writer)
	{
		Flush(writer);
	}

	public void Flush(TextWriter writer)
	{
		writer.Flush();
	}

	/// <summary>
	/// Only Code and Text are accepted; any other kind throws NotSupportedException. CreateText and
	/// CreateCode rely on this mapping for their casts.
	/// </summary>
	internal Segment CreateSegment(SegmentKind kind)
	{
		return kind switch
		{
			SegmentKind.Code => new CodeSegment(this), 
			SegmentKind.Text => new TextSegment(this), 
			_ => throw new NotSupportedException(), 
		};
	}

	/// <summary>
	/// Encoding.UTF8 makes a StreamWriter emit a byte order mark at the start of its output.
	/// </summary>
	internal Encoding GetWriteEncoding()
	{
		if (encoding != null)
		{
			return encoding;
		}
		return Encoding.UTF8;
	}

	/// <summary>
	/// Runs once for each character read, before the tag test. Position therefore already points
	/// one past currentChar, and line and column describe the position after that character.
	/// </summary>
	private void Advance()
	{
		position++;
		if (currentChar == '\n')
		{
			column = 1;
			line++;
		}
		else
		{
			column++;
		}
	}

	/// <summary>
	/// Alternates between Code segments outside tags and Text segments that include their tags.
	/// Example, with length 9, a two-character open tag at index 2 and a two-character close tag at
	/// index 5: the Text segment starts at 2 with length 5, and the final Code segment starts at 7
	/// with length 2.
	/// </summary>
	private void Tokenize()
	{
		state = ParserState.Outside;
		position = 0;
		// The first Code segment covers everything before the first open tag; its Start is
		// whatever the new segment holds.
		current = CreateSegment(SegmentKind.Code);
		while (position < source.Length)
		{
			currentChar = source[position];
			Advance();
			switch (state)
			{
			case ParserState.Outside:
				// Tag matches are tested at position - 1, the index of the character just read,
				// because Advance has already moved position past it. A tag only counts when it
				// fits between position - 1 and the end of source, which also keeps Substring in
				// range. Example: length 10, tag length 2, position 5 tests indices 4 and 5.
				if (position - 1 + openTag.Length <= source.Length && source.Substring(position - 1, openTag.Length) == openTag)
				{
					state = ParserState.Inside;
					// Ends the Code segment just before the open tag, so tag characters never
					// belong to Code segments.
					current.Length = position - 1 - current.Start;
					current = CreateSegment(SegmentKind.Text);
					BeginSegment();
				}
				break;
			case ParserState.Inside:
				if (position - 1 + closeTag.Length <= source.Length && source.Substring(position - 1, closeTag.Length) == closeTag)
				{
					state = ParserState.Outside;
					// This length ends at the last close tag character, and position is then moved
					// just past the tag. The next Code segment therefore starts right after the
					// skipped characters.
					current.Length = position - 1 + closeTag.Length - current.Start;
					position = position - 1 + closeTag.Length;
					// Advance already counted the first tag character, so only closeTag.Length - 1
					// more columns are added. Line is not changed, so newlines inside the close
					// tag are not counted.
					column = column + closeTag.Length - 1;
					current = CreateSegment(SegmentKind.Code);
					BeginSegment();
					// BeginSegment set Start to position - 1, which here is the last close-tag
					// character; this moves it to the first character after the tag.
					current.Start = position;
				}
				break;
			}
		}
		// Closes whichever segment is open at the end of input. An unclosed Text segment therefore
		// runs to the end of source.
		current.Length = position - current.Start;
	}

	/// <summary>
	/// Records line and column as they are after Advance, and starts the segment at the character
	/// just read.
	/// </summary>
	private void BeginSegment()
	{
		current.SetLine(line);
		current.Column = column;
		current.Start = position - 1;
		current.Length = 0;
	}
}

internal static class XmlConstants
{
	/// <summary>
	/// The namespace text comes from the resource table at type initialization.
	/// </summary>
	public static XNamespace Namespace = (XNamespace)StringResources.GetString(-1953140550);
}

/// <summary>
/// Name can only be set through a constructor, while Value stays writable. The parameterless
/// constructor leaves both null.
/// </summary>
internal sealed class NamedValue
{
	internal readonly string Name;

	internal string Value;

	internal NamedValue()
	{
	}

	internal NamedValue(string name)
		: this()
	{
		Name = name;
	}

	internal NamedValue(string name, string value)
		: this(name)
	{
		Value = value;
	}
}

/// <summary>
/// Exposes the base text accessors under code-specific names; reading and writing go through the
/// same stored text.
/// </summary>
internal sealed class CodeSegment : Segment
{
	internal CodeSegment(TemplateDocument2 document)
		: base(document, SegmentKind.Code)
	{
	}

	public string GetCode()
	{
		return GetText();
	}

	public void SetCode(string code)
	{
		SetText(code);
	}
}

internal sealed class ExecutionTask : TaskBase
{
	public ExecutionTask(TaskContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Starts processing at the root of the task's document; the override below adds nothing before
	/// or after the base behavior.
	/// </summary>
	public void Run()
	{
		Process(GetDocument().GetRoot());
	}

	protected override void Process(HtmlNode node)
	{
		base.Process(node);
	}
}

internal static class SchemaNames
{
	/// <summary>
	/// Static initializers run in textual order, so Namespace must stay above the names built from
	/// it. If it were moved below them, it would still be null when they are combined.
	/// </summary>
	public static XNamespace Namespace = (XNamespace)StringResources.GetString(-1953185239);

	public static XName ItemName = Namespace + StringResources.GetString(-1953185173);

	public static XName ValueName = Namespace + StringResources.GetString(-1953185136);

	public static XName KeyName = Namespace + StringResources.GetString(-1953185137);

	public static XName IdName = Namespace + StringResources.GetString(-1953185092);

	public static XName TypeName = Namespace + StringResources.GetString(-1953185108);
}

internal static class ElementNames
{
	/// <summary>
	/// Holds 59 names in one namespace, built the same way and in the same order as SchemaNames, so
	/// Namespace must remain the first field.
	/// </summary>
	public static XNamespace Namespace = (XNamespace)StringResources.GetString(-1953205729);

	public static XName ElementName01 = Namespace + StringResources.GetString(-1953205668);

	public static XName ElementName02 = Namespace + StringResources.GetString(-1953205674);

	public static XName ElementName03 = Namespace + StringResources.GetString(-1953205691);

	public static XName ElementName04 = Namespace + StringResources.GetString(-1953205633);

	public static XName ElementName05 = Namespace + StringResources.GetString(-1953205651);

	public static XName ElementName06 = Namespace + StringResources.GetString(-1953205605);

	public static XName ElementName07 = Namespace + StringResources.GetString(-1953205614);

	public static XName ElementName08 = Namespace + StringResources.GetString(-1953208253);

	public static XName ElementName09 = Namespace + StringResources.GetString(-1953205626);

	public static XName ElementName10 = Namespace + StringResources.GetString(-1953205579);

	public static XName ElementName11 = Namespace + StringResources.GetString(-1953205599);

	public static XName ElementName12 = Namespace + StringResources.GetString(-1953205540);

	public static XName ElementName13 = Namespace + StringResources.GetString(-1953205557);

	public static XName ElementName14 = Namespace + StringResources.GetString(-1953205511);

	public static XName ElementName15 = Namespace + StringResources.GetString(-1953205527);

	public static XName ElementName16 = Namespace + StringResources.GetString(-1953205532);

	public static XName ElementName17 = Namespace + StringResources.GetString(-1953208610);

	public static XName ElementName18 = Namespace + StringResources.GetString(-1953208632);

	public static XName ElementName19 = Namespace + StringResources.GetString(-1953205484);

	public static XName ElementName20 = Namespace + StringResources.GetString(-1953205500);

	public static XName ElementName21 = Namespace + StringResources.GetString(-1953205455);

	public static XName ElementName22 = Namespace + StringResources.GetString(-1953205461);

	public static XName ElementName23 = Namespace + StringResources.GetString(-1953205412);

	public static XName ElementName24 = Namespace + StringResources.GetString(-1953208440);

	public static XName ElementName25 = Namespace + StringResources.GetString(-1953205431);

	public static XName ElementName26 = Namespace + StringResources.GetString(-1953205384);

	public static XName ElementName27 = Namespace + StringResources.GetString(-1953205386);

	public static XName ElementName28 = Namespace + StringResources.GetString(-1953205351);

	public static XName ElementName29 = Namespace + StringResources.GetString(-1953205360);

	public static XName ElementName30 = Namespace + StringResources.GetString(-1953205376);

	public static XName ElementName31 = Namespace + StringResources.GetString(-1953205325);

	public static XName ElementName32 = Namespace + StringResources.GetString(-1953205341);

	public static XName ElementName33 = Namespace + StringResources.GetString(-1953205296);

	public static XName ElementName34 = Namespace + StringResources.GetString(-1953205300);

	public static XName ElementName35 = Namespace + StringResources.GetString(-1953205261);

	public static XName ElementName36 = Namespace + StringResources.GetString(-1953205266);

	public static XName ElementName37 = Namespace + StringResources.GetString(-1953207182);

	public static XName ElementName38 = Namespace + StringResources.GetString(-1953203174);

	public static XName ElementName39 = Namespace + StringResources.GetString(-1953207167);

	public static XName ElementName40 = Namespace + StringResources.GetString(-1953203178);

	public static XName ElementName41 = Namespace + StringResources.GetString(-1953203142);

	public static XName ElementName42 = Namespace + StringResources.GetString(-1953203145);

	public static XName ElementName43 = Namespace + StringResources.GetString(-1953203163);

	public static XName ElementName44 = Namespace + StringResources.GetString(-1953207098);

	public static XName ElementName45 = Namespace + StringResources.GetString(-1953204492);

	public static XName ElementName46 = Namespace + StringResources.GetString(-1953206951);

	public static XName ElementName47 = Namespace + StringResources.GetString(-1953206907);

	public static XName ElementName48 = Namespace + StringResources.GetString(-1953206844);

	public static XName ElementName49 = Namespace + StringResources.GetString(-1953203118);

	public static XName ElementName50 = Namespace + StringResources.GetString(-1953203134);

	public static XName ElementName51 = Namespace + StringResources.GetString(-1953203085);

	public static XName ElementName52 = Namespace + StringResources.GetString(-1953206767);

	public static XName ElementName53 = Namespace + StringResources.GetString(-1953206025);

	public static XName ElementName54 = Namespace + StringResources.GetString(-1953203104);

	public static XName ElementName55 = Namespace + StringResources.GetString(-1953203049);

	public static XName ElementName56 = Namespace + StringResources.GetString(-1953203016);

	public static XName ElementName57 = Namespace + StringResources.GetString(-1953205981);

	public static XName ElementName58 = Namespace + StringResources.GetString(-1953203030);

	public static XName ElementName59 = Namespace + StringResources.GetString(-1953202983);
}
