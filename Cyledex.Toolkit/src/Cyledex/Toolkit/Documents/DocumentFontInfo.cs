using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Provides information about a font which is used within the document.
    /// </summary>
    [ComVisible(true)]
    public class DocumentFontInfo : DocumentObject
    {
        /// <summary>
        /// Each key is a slot in the sparse property store of DocumentObject; a value that was
        /// never set is read back as the key's default.
        /// </summary>
        internal static readonly PropertyKey<string> NameProperty = new PropertyKey<string>();

        internal static readonly PropertyKey<byte[]> PanoseProperty = new PropertyKey<byte[]>();

        internal static readonly PropertyKey<byte[]> RegularEmbeddedFontFileProperty = new PropertyKey<byte[]>();

        internal static readonly PropertyKey<byte[]> BoldEmbeddedFontFileProperty = new PropertyKey<byte[]>();

        internal static readonly PropertyKey<byte[]> ItalicEmbeddedFontFileProperty = new PropertyKey<byte[]>();

        internal static readonly PropertyKey<byte[]> BoldItalicEmbeddedFontFileProperty = new PropertyKey<byte[]>();

        #region Constructors

        internal DocumentFontInfo()
        {
        }

        /// <summary>
        /// Every argument goes through SetValue, so each property counts as set after this
        /// constructor, even when the argument is null.
        /// </summary>
        internal DocumentFontInfo(
            string name,
            byte[] panose,
            byte[] regularEmbeddedFontFile,
            byte[] boldEmbeddedFontFile,
            byte[] italicEmbeddedFontFile,
            byte[] boldItalicEmbeddedFontFile)
        {
            Name = name;
            Panose = panose;
            RegularEmbeddedFontFile = regularEmbeddedFontFile;
            BoldEmbeddedFontFile = boldEmbeddedFontFile;
            ItalicEmbeddedFontFile = italicEmbeddedFontFile;
            BoldItalicEmbeddedFontFile = boldItalicEmbeddedFontFile;
        }

        #endregion

        #region Document Object Model

        /// <summary>
        /// Gets or sets the font name.
        /// </summary>
        public string Name
        {
            get => GetValue(NameProperty);
            // The setter is private, so Name changes only through the constructor.
            private set => SetValue(NameProperty, value);
        }

        /// <summary>
        /// Gets or sets the font Panose details.
        /// </summary>
        public byte[] Panose
        {
            get => GetValue(PanoseProperty);
            private set => SetValue(PanoseProperty, value);
        }

        /// <summary>
        /// Gets or sets the regular font's file contents  embedded into the document.
        /// </summary>
        public byte[] RegularEmbeddedFontFile
        {
            get => GetValue(RegularEmbeddedFontFileProperty);
            private set => SetValue(RegularEmbeddedFontFileProperty, value);
        }

        /// <summary>
        /// Gets or sets the bold font's file contents  embedded into the document.
        /// </summary>
        public byte[] BoldEmbeddedFontFile
        {
            get => GetValue(BoldEmbeddedFontFileProperty);
            // Unlike Regular, the bold, italic and bold-italic files keep public setters and can
            // be replaced after construction.
            set => SetValue(BoldEmbeddedFontFileProperty, value);
        }

        /// <summary>
        /// Gets or sets the italic font's file contents  embedded into the document.
        /// </summary>
        public byte[] ItalicEmbeddedFontFile
        {
            get => GetValue(ItalicEmbeddedFontFileProperty);
            set => SetValue(ItalicEmbeddedFontFileProperty, value);
        }

        /// <summary>
        /// Gets or sets the bold-italic font's file contents  embedded into the document.
        /// </summary>
        public byte[] BoldItalicEmbeddedFontFile
        {
            get => GetValue(BoldItalicEmbeddedFontFileProperty);
            set => SetValue(BoldItalicEmbeddedFontFileProperty, value);
        }

        #endregion

        #region Public and Internal Members

        /// <summary>
        /// Yields the embedded files in the fixed order regular, bold, italic, bold-italic and
        /// skips null entries; a font with no embedded files yields an empty sequence.
        /// </summary>
        internal IEnumerable<byte[]> EnumerateEmbeddedFontFiles()
        {
            if (RegularEmbeddedFontFile != null)
                yield return RegularEmbeddedFontFile;
            if (BoldEmbeddedFontFile != null)
                yield return BoldEmbeddedFontFile;
            if (ItalicEmbeddedFontFile != null)
                yield return ItalicEmbeddedFontFile;
            if (BoldItalicEmbeddedFontFile != null)
                yield return BoldItalicEmbeddedFontFile;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>The font name.</returns>
        public override string ToString()
        {
            // Returns null when no name was set.
            return Name;
        }

        #endregion
    }
}
