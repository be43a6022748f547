using System;
using System.Text;

using ZXing.Common;
using ZXing.Datamatrix.Encoder;

/// <summary>
/// Holds the message as one char per byte, the codewords written so far, the read position and the
/// chosen symbol size.
/// </summary>
internal sealed class CodewordStream
{

	private readonly string msg;
	private SymbolShapeHint shape;
	private SizeRange2 minSize;
	private SizeRange2 maxSize;
	private readonly StringBuilder codewords;
	private int pos = 0;
	private int newEncoding;
	private SymbolSize symbolInfo;
	private int skipAtEnd;
	private static readonly Encoding DEFAULT_ENCODING = Encoding.GetEncoding("ISO-8859-1");
	private bool done;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="msg">
	/// the message
	/// </param>
	/// <param name="encoding">
	/// the encoding to use for the encoded data fields, if null ISO-8859-1 will be used
	/// </param>
	/// <param name="disableEci">if false, an ECI codeword is written for encodings other than ISO-8859-1</param>
	public CodewordStream(string msg, Encoding encoding, bool disableEci)
	{

		if (encoding == null)
		{
			encoding = DEFAULT_ENCODING;
		}

		// Each byte is widened to a char from 0 to 255, so the rest of the encoder sees exactly
		// one char per byte.
		byte[] bytes = encoding.GetBytes(msg);
		bool unmapped = CountQuestionMarks(encoding.GetString(bytes)) > CountQuestionMarks(msg);
		var sb = new StringBuilder(bytes.Length);
		for (int i = 0, c = bytes.Length; i < c; i++)
		{
			char ch = (char)(bytes[i] & 0xff);
			// When the decoded bytes hold more '?' than msg, a character could not be mapped by the
			// encoding, and the message is rejected.
			if (ch == '?' && unmapped)
			{
				throw new ArgumentException("Message contains characters outside " + encoding.WebName + " encoding.");
			}
			sb.Append(ch);
		}
		this.msg = sb.ToString();
		shape = SymbolShapeHint.FORCE_NONE;
		this.codewords = new StringBuilder(msg.Length);
		newEncoding = -1;
		// This compares by reference, so a null encoding, which was replaced by the same instance
		// above, never writes an ECI.
		if (!disableEci && DEFAULT_ENCODING != encoding)
		{
			AppendChar('\u00f1');
			// The ECI value is written offset by one. For example, value 26 is stored as char 27.
			AppendChar((char)(CharacterSetECI.getCharacterSetECI(encoding).Value + 1));
		}
	}

	/// <summary>
	/// Method to specify the preferred shape of the barcode. It can then be rectangle,
	/// square or unspecified.
	/// </summary>
	public void SetShapeHint(SymbolShapeHint aShape)
	{
		shape = aShape;
	}

	/// <summary>
	/// Method to specify the minimum and maximum size of the barcode.
	/// </summary>
	public void SetDimensionRange(SizeRange2 minSize, SizeRange2 maxSize)
	{
		this.minSize = minSize;
		this.maxSize = maxSize;
	}

	public void SetSkipAtEnd(int count)
	{
		skipAtEnd = count;
	}

	public char CurrentChar() {
		return msg[pos];
	}

	/// <summary>
	/// This is the same as CurrentChar. Both throw once pos reaches msg.Length.
	/// </summary>
	public char PeekChar() {
		return msg[pos];
	}

	public void AppendString(string value)
	{
		codewords.Append(value);
	}

	public void AppendChar(char value)
	{
		codewords.Append(value);
	}

	public int CodewordCount() {
		return codewords.Length;
	}

	/// <summary>
	/// -1 means no mark. ClearMark and the constructor both restore it.
	/// </summary>
	public void MarkPosition(int newEncoding) {
		this.newEncoding = newEncoding;
	}

	public void ClearMark() {
		newEncoding = -1;
	}

	public bool HasMoreChars() {
		return pos < TotalCharCount();
	}

	/// <summary>
	/// The last skipAtEnd characters are never read. For example, with length 10 and skip 2,
	/// HasMoreChars turns false at pos 8.
	/// </summary>
	private int TotalCharCount() {
		return msg.Length - skipAtEnd;
	}

	public int RemainingChars() {
		return TotalCharCount() - pos;
	}

	public void UpdateSymbolInfo()
	{
		UpdateSymbolInfo(CodewordCount());
	}

	/// <summary>
	/// A new size is looked up only when none is set or len exceeds its data capacity, so the
	/// chosen size never shrinks. ResetSymbolInfo forces a fresh lookup.
	/// </summary>
	public void UpdateSymbolInfo(int len)
	{
		if (symbolInfo == null || len > symbolInfo.dataCodewords)
		{
			symbolInfo = SymbolSize.Find(len, shape, minSize, maxSize, true);
		}
	}

	public void ResetSymbolInfo()
	{
		symbolInfo = null;
	}

	public int GetPosition()
	{
		return pos;
	}

	public void SetPosition(int value)
	{
		pos = value;
	}

	public StringBuilder GetCodewords()
	{
		return codewords;
	}

	public SymbolSize GetSymbolInfo()
	{
		return symbolInfo;
	}

	public int GetMarkPosition()
	{
		return newEncoding;
	}

	public string GetMessage()
	{
		return msg;
	}

	public bool IsDone()
	{
		return done;
	}

	public void SetDone(bool done)
	{
		this.done = done;
	}

	private static int CountQuestionMarks(string s)
	{
		int count = 0;
		foreach (char c in s)
		{
			if (c == '?')
			{
				count++;
			}
		}
		return count;
	}
}
