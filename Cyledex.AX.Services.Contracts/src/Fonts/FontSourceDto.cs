using System;

namespace Cyledex.AX.Services.Contracts.Fonts
{
    /// <summary>
    /// Represents the source of the font.
    /// </summary>
    /// <remarks>This type is constrained to <see cref="byte"/> and <see cref="string"/> because it will be exposed via service facade and must be serializable.</remarks>
    [Serializable]
    internal sealed class FontSourceDto
    {
        /// <summary>
        /// Creates a new instance of <see cref="FontSourceDto"/>.
        /// </summary>
        /// <param name="bytes">The source bytes.</param>
        /// <param name="name">The source name.</param>
        public FontSourceDto(byte[] bytes, string name)
        {
            // The array is stored as given, without a copy, so later changes by the caller show
            // through.
            Bytes = bytes;
            Name = name;
        }

        /// <summary>
        /// The source bytes.
        /// </summary>
        public byte[] Bytes { get; }

        /// <summary>
        /// The source name.
        /// </summary>
        public string Name { get; }
    }
}
