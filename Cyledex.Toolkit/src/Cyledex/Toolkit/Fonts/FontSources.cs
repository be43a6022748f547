/*
 * Supplies fonts to FontManager: each FontSourceBase implementation appends parsed faces to a
 * shared list through ReadFontFaces. MemoryFontSource parses a byte array it holds.
 * SystemFontsSource asks shell32 for the system fonts folder and parses every file in it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Fonts
{
    [ComVisible(true)]
    public abstract class FontSourceBase
    {
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Implementations append to faces and leave existing entries in place.
        /// </summary>
        internal abstract void ReadFontFaces(List<RecordSource> faces);
    }

    [ComVisible(true)]
    public class MemoryFontSource : FontSourceBase
    {
        private string _name;
        private byte[] _bytes;

        /// <summary>
        /// Uses "MemoryFontSource" as the name when none is given.
        /// </summary>
        public MemoryFontSource(byte[] bytes) : this(bytes, "MemoryFontSource") { }

        public MemoryFontSource(byte[] bytes, string name)
        {
            Init(bytes);
            _name = name;
        }

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Returns the array passed to the constructor, not a copy.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return _bytes;
            }
        }

        private void Init(byte[] bytes)
        {
            _bytes = bytes;
        }

        internal override void ReadFontFaces(List<RecordSource> faces)
        {
            // The count of added faces is discarded; parse errors propagate wrapped with this
            // source's type name.
            FontFile.CreateAllTypefaces(faces, Bytes, this);
        }
    }

    [ComVisible(true)]
    public class SystemFontsSource : FontSourceBase
    {
        private static readonly Guid FOLDERID_Fonts =
            new Guid(0xfd228cb7, 0xae11, 0x4ae3, 0x86, 0x4c, 0x16, 0xf3, 0x91, 0x0a, 0xb8, 0xfe);

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)]Guid rfid,
            uint dwFlags,
            IntPtr hToken,
            out IntPtr ppszPath);

        public override string Name
        {
            get
            {
                return "SystemFontsSource";
            }
        }

        internal override void ReadFontFaces(List<RecordSource> faces)
        {
            IntPtr lpszDir;
            string sysFontsDir;
            try
            {
                // The shell allocates the path string, and it is copied to a managed string before
                // FreeCoTaskMem releases its memory, so the free must stay after the copy.
                SHGetKnownFolderPath(FOLDERID_Fonts, 0, IntPtr.Zero, out lpszDir);
                sysFontsDir = Marshal.PtrToStringUni(lpszDir);
                Marshal.FreeCoTaskMem(lpszDir);
            }
            catch (Exception e)
            {
                throw new Exception("Error while enumerating the system fonts directory: " + e.Message, e);
            }

            try
            {
                // Lists only top-level files, of any extension. Files with an unrecognized first
                // tag add nothing, but any file that fails to parse aborts the whole loop through
                // the rethrow below.
                string[] fontFiles = Directory.GetFiles(sysFontsDir);
                foreach (string fontFile in fontFiles)
                {
                    FontFile.CreateAllTypefaces(faces, fontFile, this);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error while enumerating fonts in the system fonts directory: " + e.Message, e);
            }
        }
    }
}
