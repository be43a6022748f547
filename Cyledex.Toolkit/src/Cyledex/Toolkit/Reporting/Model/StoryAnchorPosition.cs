using System;
using System.Linq;
using DocumentFormat.OpenXml;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a specific position within a DOCX story where an <see cref="PropertyTemplate"/> could be anchored.
    /// </summary>
    internal readonly struct StoryAnchorPosition
    {
        /// <summary>
        /// Null when the struct is created with default rather than a constructor; members treat
        /// that as undefined.
        /// </summary>
        private readonly int[] _elementStructureIndexes;

        /// <summary>
        /// Initializes a new instance of the <see cref="StoryAnchorPosition"/> struct.
        /// </summary>
        /// <param name="elementStructureIndexes">An array of sibling-index values of the <see cref="OpenXmlElement"/>
        /// and its ancestors within the story.</param>
        public StoryAnchorPosition(int[] elementStructureIndexes)
        {
            // The array is stored as given, so later changes by the caller change this position,
            // its equality and its hash.
            _elementStructureIndexes = elementStructureIndexes;
        }

        /// <summary>
        /// Undefined anchor position.
        /// </summary>
        public static StoryAnchorPosition None { get; } = new StoryAnchorPosition(Array.Empty<int>());

        /// <summary>
        /// An array of sibling-index values of the <see cref="OpenXmlElement"/> represented by this
        /// <see cref="StoryAnchorPosition"/> and its ancestors within the story.
        /// </summary>
        public int[] ElementStructureIndexes => _elementStructureIndexes ?? Array.Empty<int>();

        /// <inheritdoc />
        public override string ToString() => _elementStructureIndexes != null ? $"'{string.Join("':'", ElementStructureIndexes)}'" : "undefined";

        /// <summary>
        /// Determines whether either both values are equal.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        public static bool operator ==(StoryAnchorPosition value1, StoryAnchorPosition value2)
        {
            var a1 = value1._elementStructureIndexes;
            var a2 = value2._elementStructureIndexes;

            // An empty or null chain both count as undefined, so None and default compare equal.
            bool isNone1 = a1 == null || a1.Length == 0;
            bool isNone2 = a2 == null || a2.Length == 0;

            if (isNone1 && isNone2)
                return true;

            // Same array reference, including both null, is equal without comparing elements.
            if (value1._elementStructureIndexes == value2._elementStructureIndexes)
                return true;

            return value1._elementStructureIndexes != null &&
                   value2._elementStructureIndexes != null &&
                   value1._elementStructureIndexes.SequenceEqual(value2._elementStructureIndexes);
        }

        /// <summary>
        /// Determines whether either both values differ.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        public static bool operator !=(StoryAnchorPosition value1, StoryAnchorPosition value2) => !(value1 == value2);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is StoryAnchorPosition other && this == other;

        /// <inheritdoc />
        public override int GetHashCode()
        {
            if (_elementStructureIndexes == null)
                return -1;

            var hash = 0;
            for (var i = 0; i < _elementStructureIndexes.Length; ++i)
            {
                unchecked
                {
                    // Each index shifts earlier ones four bits left; { 1, 2 } gives 1, then 16 + 2
                    // = 18. Overflow wraps rather than throwing.
                    hash = (hash << 4) + _elementStructureIndexes[i];
                }
            }
            return hash;
        }
    }
}
