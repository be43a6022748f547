using System;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Progress of a save: paragraphs done out of all paragraphs.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        internal ProgressChangedEventArgs(int done, int total)
        {
            Done = done;
            Total = total;
        }

        public int Done { get; private set; }

        public int Total { get; private set; }
    }

    /// <summary>
    /// A text split in two (original, first part, second part).
    /// </summary>
    internal sealed class TextReplacedEventArgs : EventArgs
    {
        public TextReplacedEventArgs(Text original, Text first, Text second)
        {
            Original = original;
            First = first;
            Second = second;
        }

        public Text Original { get; private set; }
        public Text First { get; private set; }
        public Text Second { get; private set; }
    }

    /// <summary>
    /// An element removed from a collection at the given index.
    /// </summary>
    internal sealed class ElementChangedEventArgs : EventArgs
    {
        public ElementChangedEventArgs(ElementCollection elements, Element element, int index)
        {
            Elements = elements;
            Element = element;
            Index = index;
        }

        public ElementCollection Elements { get; private set; }
        public Element Element { get; private set; }
        public int Index { get; private set; }
    }
}
