using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a part of a paragraph within which formatting (see <see cref="CharacterFormat"/>) remains consistent.
    /// </summary>
    public class Run : CompositeElement
    {
        /// <summary>
        /// The default comes from the factory, a new CharacterFormat. TreeNode kind registers the
        /// format as part of this run's tree.
        /// </summary>
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty
            = CreateProperty<Run, CharacterFormat>(
                x => x.CharacterFormat,
                _ => new CharacterFormat(),
                PropertyKind.TreeNode);

        /// <summary>
        /// Reference kind: the run points at a style rather than owning it. No default factory is
        /// given.
        /// </summary>
        internal static readonly PropertyKey<CharacterStyle> StyleProperty
            = CreateProperty<Run, CharacterStyle>(x => x.Style, PropertyKind.Reference);

        /// <summary>
        /// Initializes a new instance of the <see cref="Run"/> class containing a <see cref="Text"/> element with the specified text.
        /// </summary>
        /// <param name="text">The text to fill the run with.</param>
        public Run(string text)
            : this(new Element[] { new Text(text) })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Run"/> class containing a <see cref="SpecialCharacter"/> element with the specified type.
        /// </summary>
        /// <param name="specialCharacterType">The special character type.</param>
        public Run(SpecialCharacterType specialCharacterType)
            : this(new Element[] { new SpecialCharacter(specialCharacterType) })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Run"/> class with no contained elements.
        /// </summary>
        public Run()
            : this((IEnumerable<Element>)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Run"/> class containing the specified elements.
        /// </summary>
        /// <param name="elements">The items to initialize the <see cref="Run"/> with.</param>
        public Run(params Element[] elements)
            : this((IEnumerable<Element>)elements)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Run"/> class containing the specified elements.
        /// </summary>
        /// <param name="elements">The items to initialize the <see cref="Run"/> with.</param>
        public Run(IEnumerable<Element> elements)
            : base(ElementFilters.InlineContentTypes)
        {
            // A null sequence, as passed by the parameterless constructor, leaves the run empty
            // instead of throwing.
            if (elements != null)
            {
                // Elements enter a collection whose allowed types come from
                // ElementFilters.InlineContentTypes, given to the base constructor.
                Elements.AddRange(elements);
            }
        }

        /// <summary>
        /// Represents document formatting information (<see cref="CharacterFormat"/>) that is not stored using styles.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            // The value lives in the property store under CharacterFormatProperty, not in a field,
            // so defaults and tree ownership follow the key's registration.
            get { return GetValue<CharacterFormat>(CharacterFormatProperty); }
            set { SetValue(CharacterFormatProperty, value); }
        }

        /// <summary>
        /// Represents a style (<see cref="CharacterStyle"/>) that defines the formatting for this <see cref="Run"/>.
        /// </summary>
        public CharacterStyle Style
        {
            // Reads and writes go through StyleProperty, so the run shares the style object rather
            // than copying it.
            get { return GetValue<CharacterStyle>(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }
    }
}
