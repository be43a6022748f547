using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Cyledex.Documents.ObjectModel;

// Written for this build: the HTML reader Document.Load uses for HtmlLoadOptions (.htm/.html).
// It keeps the text and its basic structure: block elements (p, div, h1-h6, li, tr, blockquote,
// pre) and line breaks become paragraphs; b/strong, i/em, u, s/strike/del and sub/sup become run
// formatting; headings get bold text sized by level. Scripts, styles and comments are skipped.

/// <summary>
/// Reads an HTML document into a <see cref="Document"/>.
/// </summary>
internal sealed class HtmlLoader
{
    private static readonly Regex TagOrText = new Regex(@"<!--.*?-->|<(?<close>/)?(?<name>[a-zA-Z][a-zA-Z0-9]*)(?<attributes>[^>]*)>|(?<text>[^<]+)", RegexOptions.Singleline | RegexOptions.Compiled);

    private static readonly HashSet<string> BlockTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "tr", "blockquote", "pre", "section", "article", "header", "footer", "table", "ul", "ol", "title",
    };

    private Document document;
    private Paragraph paragraph;
    private int bold, italic, underline, strike, subscript, superscript, skip, preformatted;
    private int heading;

    public Document Parse(Stream stream)
    {
        string html;
        using (var reader = new StreamReader(stream, Encoding.UTF8, true))
            html = reader.ReadToEnd();
        return ParseText(html);
    }

    internal Document ParseText(string html)
    {
        document = Document.New();
        paragraph = null;
        foreach (Match match in TagOrText.Matches(html))
        {
            if (match.Groups["text"].Success)
            {
                if (skip == 0)
                    AddText(match.Groups["text"].Value);
                continue;
            }
            if (!match.Groups["name"].Success)
                continue;

            string name = match.Groups["name"].Value.ToLowerInvariant();
            bool closing = match.Groups["close"].Success;
            bool selfClosing = match.Groups["attributes"].Value.TrimEnd().EndsWith("/", StringComparison.Ordinal);
            int delta = closing ? -1 : (selfClosing ? 0 : 1);

            switch (name)
            {
                case "script":
                case "style":
                case "head":
                    skip = Math.Max(0, skip + delta);
                    break;
                case "br":
                    paragraph = null;
                    break;
                case "b":
                case "strong":
                    bold = Math.Max(0, bold + delta);
                    break;
                case "i":
                case "em":
                    italic = Math.Max(0, italic + delta);
                    break;
                case "u":
                case "ins":
                    underline = Math.Max(0, underline + delta);
                    break;
                case "s":
                case "strike":
                case "del":
                    strike = Math.Max(0, strike + delta);
                    break;
                case "sub":
                    subscript = Math.Max(0, subscript + delta);
                    break;
                case "sup":
                    superscript = Math.Max(0, superscript + delta);
                    break;
                default:
                    if (BlockTags.Contains(name))
                    {
                        paragraph = null;
                        if (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]))
                            heading = closing ? 0 : name[1] - '0';
                        if (name == "pre")
                            preformatted = Math.Max(0, preformatted + delta);
                    }
                    break;
            }
        }
        return document;
    }

    private void AddText(string raw)
    {
        string text = System.Net.WebUtility.HtmlDecode(raw);
        if (preformatted == 0)
        {
            text = Regex.Replace(text, @"\s+", " ");
            if (paragraph == null)
                text = text.TrimStart();
        }
        if (text.Length == 0)
            return;

        if (paragraph == null)
        {
            paragraph = new Paragraph();
            if (heading > 0)
                paragraph.ParagraphFormat.OutlineLevel = (OutlineLevel)heading;
            document.Body.Elements.Add(paragraph);
        }

        var run = new Run(text);
        CharacterFormat format = run.CharacterFormat;
        if (bold > 0 || heading > 0) format.Bold = true;
        if (italic > 0) format.Italic = true;
        if (underline > 0) format.UnderlineType = UnderlineType.Single;
        if (strike > 0) format.Strikethrough = true;
        if (subscript > 0) format.Subscript = true;
        if (superscript > 0) format.Superscript = true;
        if (heading > 0) format.FontSize = Math.Max(11, 24 - 2 * heading);
        paragraph.Elements.Add(run);
    }
}
