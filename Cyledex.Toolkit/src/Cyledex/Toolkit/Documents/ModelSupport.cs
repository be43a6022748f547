using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A collection owned by a document object; cloning recreates it for the clone's owner.
    /// </summary>
    internal interface IDocumentObjectCollection : IList
    {
    }

    /// <summary>
    /// A collection of plain values held as one property value; cloning copies it item by item.
    /// </summary>
    internal interface IValueCollection : IList
    {
    }

    /// <summary>
    /// Where a content position stands: a story edge, an element edge or a character offset in an
    /// element.
    /// </summary>
    public sealed class ContentPosition
    {
        private readonly Story _story;
        private readonly Element _element;
        private readonly int _value;
        private readonly ContentPositionKind _kind;

        internal ContentPosition(Story story, Element element, int value, ContentPositionKind kind)
        {
            _story = story;
            _element = element;
            _value = value;
            _kind = kind;
        }

        internal Story GetStory() => _story;

        internal Element GetElement() => _element;

        internal int GetValue() => _value;

        internal ContentPositionKind GetKind() => _kind;
    }

    /// <summary>
    /// Options handed down a format resolution: the character resolve mode, and whether an
    /// unresolved value yields the <see cref="DefaultValues"/> marker instead of a default.
    /// </summary>
    internal struct ResolveContext
    {
        private readonly CharacterFormatResolveMode _mode;
        private readonly bool _markUnresolved;

        internal ResolveContext(CharacterFormatResolveMode mode, bool markUnresolved)
        {
            _mode = mode;
            _markUnresolved = markUnresolved;
        }

        internal CharacterFormatResolveMode GetResolveMode() => _mode;

        internal bool GetMarkUnresolved() => _markUnresolved;
    }

    /// <summary>
    /// Raised when a text element is split, so ranges pointing into it can follow.
    /// </summary>
    internal sealed class ElementSplitEventArgs : EventArgs
    {
        private readonly Text _element;
        private readonly Text _leftPart;
        private readonly Text _rightPart;

        internal ElementSplitEventArgs(Text leftPart, Text element, Text rightPart)
        {
            _leftPart = leftPart;
            _element = element;
            _rightPart = rightPart;
        }

        internal Text GetElement() => _element;

        internal Text GetLeftPart() => _leftPart;

        internal Text GetRightPart() => _rightPart;
    }

    /// <summary>
    /// Raised when the value of a text element changes.
    /// </summary>
    internal sealed class ElementEventArgs : EventArgs
    {
        internal ElementEventArgs(Element element)
        {
            Element = element;
        }

        internal Element Element { get; }
    }

    /// <summary>
    /// The gradient stops of a <see cref="LinearGradientBrush"/>.
    /// </summary>
    public sealed class GradientStopCollection : CollectionBase<GradientStop>
    {
        internal GradientStopCollection()
        {
        }
    }
}
