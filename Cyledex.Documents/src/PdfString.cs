/*
 * Holds a text value and its kind, and renders the text for output. ToString wraps the text in
 * parentheses with escapes for PsCode8, emits it unchanged for UsASCII, and throws for
 * PsMultiType, PsCode16, PsEscape or any unlisted kind. The write override hands that rendered
 * text to the writer, so writing fails for the same kinds.
 */
using System;
using System.Linq;
using System.Text;

sealed class PdfString : afn
{
	private string m_text;
	private xj m_type;
	public PdfString()
	{
	}
	public new PdfString Clone()
	{
		return (PdfString)__nd94aea0db656173b600500da();
	}

	protected override afn __nd94aea0db656173b600500da()
	{
		return base.__nd94aea0db656173b600500da();
	}

	public string GetValue() { return m_text; }
	public void SetValue(string text) { m_text = text; }
	public xj GetKind() { return m_type; }
	public void SetKind(xj type) { m_type = type; }

	public override string ToString()
	{
		var sb = new StringBuilder();
		switch(GetKind())
		{
			case xj.PsCode8:
				// Escaping parentheses and backslashes keeps the delimiters unambiguous: for
				// example, a(b)\ becomes (a\(b\)\\).
				sb.Append('(');
				foreach (char ch in m_text)
				{
					switch (ch)
					{
						case '\n':
							sb.Append(@"\n");
							break;
						case '\r':
							sb.Append(@"\r");
							break;
						case '\t':
							sb.Append(@"\t");
							break;
						case '\b':
							sb.Append(@"\b");
							break;
						case '\f':
							sb.Append(@"\f");
							break;
						case '(':
							sb.Append(@"\(");
							break;
						case ')':
							sb.Append(@"\)");
							break;
						case '\\':
							sb.Append(@"\\");
							break;
						default:
							sb.Append(ch);
							break;
					}
				}
				sb.Append(')');
				break;
			case xj.PsMultiType:
				throw new NotSupportedException();
			case xj.PsCode16:
				throw new NotSupportedException();
			case xj.PsEscape:
				throw new NotSupportedException();
			case xj.UsASCII:
				sb.Append(m_text);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		return sb.ToString();
	}

	internal override void __n4fb3d830349f1173a02f65ba(alm writer)
	{
		writer.pmk(ToString());
	}
}
