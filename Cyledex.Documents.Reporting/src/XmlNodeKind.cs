/// <summary>
/// Four XML node kinds: document, element, comment and text, numbered zero to three.
/// </summary>
internal enum XmlNodeKind
{
	Document = 0,
	Element = 1,
	Comment = 2,
	Text = 3,
}
