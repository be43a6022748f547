/*
 * Merges HTML-derived styles into the style definitions part of a WordprocessingDocument. It loads
 * that part into an XDocument through bml.abax and, when settings.hlq is set, swaps one nested
 * element for it. It then adds one new element for each single-token class attribute that a
 * styleSheet rule targets with a bare class selector, unless an element with that id already
 * exists. Next, for each of a fixed set of element names found below the HTML root, it hands a
 * fixed fragment string and any matching existing element to XmlHelpers.AddFragmentIfMissing. All
 * edits land on the one XDocument before bml.abay is called with the same part at the end.
 */
using DocumentFormat.OpenXml.Packaging;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class HtmlClassStyleWorkaround
{
    public static void ApplyStyles(WordprocessingDocument document, XElement html, pz settings, bhf firstStyleSheet, bhf styleSheet, bhf lastStyleSheet)
    {
        // Every later edit goes to this one XDocument, and the class loop and fragment checks
        // re-query its root, so elements added earlier in the method are visible to the later
        // existence checks.
        XDocument stylesDocument = bml.abax(document.MainDocumentPart.StyleDefinitionsPart);
        // When settings.hlq is null, the current element at this path stays untouched.
        if (settings.hlq != null)
        {
            // Walks root → ilj → iyb → ixz → jbr and takes only the first match; if any step is
            // absent the result is null, nothing is replaced, and no element is inserted in its
            // place.
            XElement spacing = stylesDocument.Root.Elements(XmlNames15.ilj).Elements(XmlNames15.iyb).Elements(XmlNames15.ixz).Elements(XmlNames15.jbr).FirstOrDefault();
            if (spacing != null) spacing.ReplaceWith(settings.hlq);
        }

        // Only attributes that split on whitespace into exactly one token count: class="note"
        // yields "note", while class="note wide" gives two tokens and is skipped. The HTML root is
        // included here, and a name used by several elements comes up once per element, which the
        // existence check further down absorbs.
        foreach (string className in from element in html.DescendantsAndSelf()
                              where element.Attribute(ElementNames.aacw) != null && ((string)element.Attribute(ElementNames.aacw)).Split().Length == 1
                              select (string)element.Attribute(ElementNames.aacw))
        {
            // Every rule of styleSheet is scanned for each class occurrence, so the cost grows
            // with occurrences times rules.
            foreach (qa rule in styleSheet.__nd6055612d992d463d8d40f9c())
            {
                List<TokenSequence> selectors = rule.hmd();
                // Accepts only a bare class selector: a sequence of exactly one item whose class
                // value equals the class name under an ordinal, case-sensitive comparison and
                // whose tag name is empty or null. A selector carrying a tag name, or a sequence
                // of two items, does not match.
                TokenSequence selector = selectors.Where((TokenSequence sequence) => sequence.GetItems().Count() == 1 && sequence.GetItems().First().GetClassValue() == className && (sequence.GetItems().First().GetTagName() == string.Empty || sequence.GetItems().First().GetTagName() == null)).FirstOrDefault();
                // The argument is looked up in every rule, matched or not, but is used only when a
                // selector matched; its presence adds the iic child to the generated element and
                // its absence leaves that child out.
                ArgumentDefinition argument = rule.__nb59caf0324fbc2dbeacd1cdf().FirstOrDefault((ArgumentDefinition s) => s.GetName() == ResourceStrings2.DecodeString(1197348771));
                if (selector != null)
                {
                    // The id is the lower-cased class name, e.g. "Note" becomes "note", so classes
                    // differing only in case map to one id and only the first of them is added.
                    string styleId = className.ToLower();
                    // Builds the complete element before knowing whether it will be kept: fixed
                    // attribute values, the id repeated in the ivi child, and nested ixz and izg
                    // groups. LINQ to XML skips the null entry inside the izg array, so the
                    // element simply lacks iic when no argument was found.
                    XElement style = new XElement(XmlNames15.jce, (object)new XAttribute(XmlNames15.jfw, (object)ResourceStrings2.DecodeString(1197308390)), (object)new XAttribute(XmlNames15.ijm, (object)ResourceStrings2.DecodeString(1197406676)), (object)new XAttribute(XmlNames15.jcf, (object)styleId), (object)new XElement(XmlNames15.ivi, (object)new XAttribute(XmlNames15.jgv, (object)styleId)), (object)new XElement(XmlNames15.ify, (object)new XAttribute(XmlNames15.jgv, (object)ResourceStrings2.DecodeString(1197304782))), (object)new XElement(XmlNames15.ixz, (object)new XElement(XmlNames15.jbr, (object)new XAttribute(XmlNames15.igb, (object)ResourceStrings2.DecodeString(1197325904)), (object)new XAttribute(XmlNames15.igc, (object)ResourceStrings2.DecodeString(1197406676)), (object)new XAttribute(XmlNames15.iel, (object)ResourceStrings2.DecodeString(1197325904)), (object)new XAttribute(XmlNames15.iem, (object)ResourceStrings2.DecodeString(1197406676)), (object)new XAttribute(XmlNames15.itl, (object)ResourceStrings2.DecodeString(1197398835)), (object)new XAttribute(XmlNames15.itn, (object)ResourceStrings2.DecodeString(1197454056)))), (object)new XElement(XmlNames15.izg, new object[]
                    {
            new XElement(XmlNames15.izb, (object)new XAttribute(XmlNames15.ifh, (object)ResourceStrings2.DecodeString(1197440003)), (object)new XAttribute(XmlNames15.inr, (object)ResourceStrings2.DecodeString(1197304795)), (object)new XAttribute(XmlNames15.irb, (object)ResourceStrings2.DecodeString(1197440003)), (object)new XAttribute(XmlNames15.ijh, (object)ResourceStrings2.DecodeString(1197440003))),
            argument != null ? new XElement(XmlNames15.iic, (object)new XAttribute(XmlNames15.jgv, (object)ResourceStrings2.DecodeString(1197304623))) : null,
                      new XElement(XmlNames15.jdb, (object)new XAttribute(XmlNames15.jgv, (object)ResourceStrings2.DecodeString(1197304584))),
                      new XElement(XmlNames15.jdc, (object)new XAttribute(XmlNames15.jgv, (object)ResourceStrings2.DecodeString(1197304584)))
                    }));
                    // The duplicate check compares the jfw value and a lower-cased jcf against the
                    // id, so an existing element whose id differs only in case also blocks the
                    // addition. Because this runs per matching rule, when several rules target the
                    // same class only the first rule's element is kept, including its iic choice.
                    if (stylesDocument.Root.Elements(XmlNames15.jce).Where((existing) => (string)existing.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && ((string)existing.Attribute(XmlNames15.jcf)).ToLower() == styleId).FirstOrDefault() == null)
                    {
                        stylesDocument.Root.Add(style);
                    }
                }
            }
        }

        // Each check below uses Descendants, which excludes the HTML root itself, unlike the class
        // scan above. The lookup passes the first element whose jfw and jcf exactly equal the
        // given pair (no lower-casing here), or null when none exists, together with a fixed
        // fragment string.
        if (html.Descendants(ElementNames.aadc).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197319939)).FirstOrDefault(), ResourceStrings2.DecodeString(1197304577));
        if (html.Descendants(ElementNames.aadd).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where(s => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197319954)).FirstOrDefault(), ResourceStrings2.DecodeString(1197304069));
        if (html.Descendants(ElementNames.aade).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197320045)).FirstOrDefault(), ResourceStrings2.DecodeString(1197305698));
        if (html.Descendants(ElementNames.aadf).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where(s => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197320060)).FirstOrDefault(), ResourceStrings2.DecodeString(1197305187));
        if (html.Descendants(ElementNames.aadg).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where(s => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197320015)).FirstOrDefault(), ResourceStrings2.DecodeString(1197298554));
        if (html.Descendants(ElementNames.aadh).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197320030)).FirstOrDefault(), ResourceStrings2.DecodeString(1197298045));
        if (html.Descendants(ElementNames.aadi).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197319337)).FirstOrDefault(), ResourceStrings2.DecodeString(1197299532));
        if (html.Descendants(ElementNames.aadj).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197319352)).FirstOrDefault(), ResourceStrings2.DecodeString(1197299013));
        if (html.Descendants(ElementNames.aadk).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197308390) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304368)).FirstOrDefault(), ResourceStrings2.DecodeString(1197299887));
        // A second pass over the same names, aadc through aadk, pairs each with a different jfw
        // value and its own id and fragment. It runs after the first pass, so its lookups read the
        // document as that pass left it.
        if (html.Descendants(ElementNames.aadc).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304339)).FirstOrDefault(), ResourceStrings2.DecodeString(1197301384));
        if (html.Descendants(ElementNames.aadd).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304422)).FirstOrDefault(), ResourceStrings2.DecodeString(1197301586));
        if (html.Descendants(ElementNames.aade).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304437)).FirstOrDefault(), ResourceStrings2.DecodeString(1197301102));
        if (html.Descendants(ElementNames.aadf).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304408)).FirstOrDefault(), ResourceStrings2.DecodeString(1197294547));
        if (html.Descendants(ElementNames.aadg).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304751)).FirstOrDefault(), ResourceStrings2.DecodeString(1197293977));
        if (html.Descendants(ElementNames.aadh).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304754)).FirstOrDefault(), ResourceStrings2.DecodeString(1197295174));
        if (html.Descendants(ElementNames.aadi).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304705)).FirstOrDefault(), ResourceStrings2.DecodeString(1197294597));
        if (html.Descendants(ElementNames.aadj).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304724)).FirstOrDefault(), ResourceStrings2.DecodeString(1197296327));
        if (html.Descendants(ElementNames.aadk).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197304827)).FirstOrDefault(), ResourceStrings2.DecodeString(1197295762));
        // aadm is checked only in this second group and has no counterpart in the first pass.
        if (html.Descendants(ElementNames.aadm).Any())
            XmlHelpers.AddFragmentIfMissing(stylesDocument, stylesDocument.Root.Elements(XmlNames15.jce).Where((s) => (string)s.Attribute(XmlNames15.jfw) == ResourceStrings2.DecodeString(1197304323) && (string)s.Attribute(XmlNames15.jcf) == ResourceStrings2.DecodeString(1197424857)).FirstOrDefault(), ResourceStrings2.DecodeString(1197297318));

        // Called last, after every change to stylesDocument, with the same part that bml.abax
        // loaded at the top.
        bml.abay(document.MainDocumentPart.StyleDefinitionsPart);
    }
}
