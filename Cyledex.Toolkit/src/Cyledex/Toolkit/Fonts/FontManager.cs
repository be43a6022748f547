/*
 * Keeps the set of fonts the toolkit can use and chooses substitute fonts when a character has no
 * glyph. A process-wide default manager is built lazily from statically configured font sources,
 * each of which appends parsed faces to one list. Faces are grouped into FontFamily objects
 * indexed case-insensitively under their name strings, and every family then gets a FaceEntry
 * holding its fingerprint signature. A manager created with a parent sees its own families plus
 * the parent's. Glyph fallback walks a family's candidates, nearest fingerprint first, until one
 * family's best typeface has the glyph; changing the sources clears the cached default so the next
 * request rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cyledex.Toolkit.Fonts
{
    [ComVisible(true)]
    public class FontManager
    {
        /// <summary>
        /// Cached root manager, created by GetDefault and cleared by SetFontsSources, both under
        /// _syncRoot.
        /// </summary>
        private static FontManager _default = null;
        private static object _syncRoot = new object();
        private static FontSourceBase[] _fontSources = null;

        private FontManager _parent;
        /// <summary>
        /// Maps each name string of a face to its family, so several keys can point to the same
        /// FontFamily object.
        /// </summary>
        private Dictionary<string, FontFamily> _registeredFontFamilies;
        /// <summary>
        /// One FaceEntry per distinct family Name across this manager and its parent, filled by
        /// ProcessFonts.
        /// </summary>
        private Dictionary<string, FaceEntry> _fontsWithDefaultEncoding;
        private EventHandler<ContentEventArgs> MissingGlyphFallbackFontFound;

        static FontManager()
        {
            // The system fonts folder is the source in use until SetFontsSources is called with
            // something else.
            SetFontsSources(new SystemFontsSource());
        }

        internal FontManager(FontManager parent, FontSourceBase[] fontSources)
        {
            // GetDefault constructs while _default is still null, so it passes this test; any
            // other parentless construction after that throws. Child managers are exempt and also
            // skip the "no fonts" checks in ReloadDictionaries.
            if ((parent == null) && (_default != null))
            {
                throw new Exception("Another instance of the document is currently open, only one Document can use the Default Font Manager.");
            }
            _parent = parent;
            this.ReloadDictionaries(fontSources, _parent == null);
        }

        internal void AddChangedHandler(EventHandler<ContentEventArgs> missingGlyphFallbackFontFound)
        {
            EventHandler<ContentEventArgs> _oldMissingGlyphFallbackFontFound;
            EventHandler<ContentEventArgs> _locMissingGlyphFallbackFontFound = MissingGlyphFallbackFontFound;
            // Lock-free add: the handler is combined with a snapshot of the field and published
            // only if the field still holds that snapshot. If another thread changed the field in
            // between, CompareExchange returns the newer value and the loop retries with it, so
            // concurrent adds and removes are not lost.
            do
            {
                _oldMissingGlyphFallbackFontFound = _locMissingGlyphFallbackFontFound;
                EventHandler<ContentEventArgs> _newMissingGlyphFallbackFontFound = (EventHandler<ContentEventArgs>)System.Delegate.Combine(_oldMissingGlyphFallbackFontFound, missingGlyphFallbackFontFound);
                _locMissingGlyphFallbackFontFound = Interlocked.CompareExchange(ref MissingGlyphFallbackFontFound, _newMissingGlyphFallbackFontFound, _oldMissingGlyphFallbackFontFound);
            } while ((object)_locMissingGlyphFallbackFontFound != (object)_oldMissingGlyphFallbackFontFound);
        }

        internal void RemoveChangedHandler(EventHandler<ContentEventArgs> missingGlyphFallbackFontFound)
        {
            EventHandler<ContentEventArgs> _oldMissingGlyphFallbackFontFound;
            EventHandler<ContentEventArgs> _locMissingGlyphFallbackFontFound = MissingGlyphFallbackFontFound;
            // Same retry loop as AddChangedHandler, using Delegate.Remove; removing a handler that
            // is not subscribed leaves the delegate unchanged.
            do
            {
                _oldMissingGlyphFallbackFontFound = _locMissingGlyphFallbackFontFound;
                EventHandler<ContentEventArgs> _newMissingGlyphFallbackFontFound = (EventHandler<ContentEventArgs>)System.Delegate.Remove(_oldMissingGlyphFallbackFontFound, missingGlyphFallbackFontFound);
                _locMissingGlyphFallbackFontFound = Interlocked.CompareExchange(ref MissingGlyphFallbackFontFound, _newMissingGlyphFallbackFontFound, _oldMissingGlyphFallbackFontFound);
            } while ((object)_locMissingGlyphFallbackFontFound != (object)_oldMissingGlyphFallbackFontFound);
        }

        internal static FontManager GetDefault()
        {
            // Double-checked locking: the outer test skips the lock once a default exists. The
            // inner test stops a second waiting thread from building another instance, which the
            // constructor would reject.
            if (_default == null)
            {
                lock (_syncRoot)
                {
                    if (_default == null)
                    {
                        _default = new FontManager(null, GetFontsSources());
                    }
                }
            }

            return _default;
        }

        /// <summary>
        /// Retrieves a list of all the font families that are registered with the font manager.
        /// </summary>
        public static FontFamily[] RegisteredFontFamilies
        {
            get
            {
                // Distinct collapses the alias keys that point to one family, so each family
                // appears once; reading this property builds the default manager if needed.
                return GetDefault()._registeredFontFamilies.Values.Distinct().ToArray();
            }
        }

        internal FontManager GetRoot()
        {
            FontManager instance = this;
            while (true)
            {
                if (instance._parent == null)
                {
                    return instance;
                }
                instance = instance._parent;
            }
        }

        /// <summary>
        /// A root manager passes true, so it fails when no sources are configured or when none of
        /// them yields a family.
        /// </summary>
        private void ReloadDictionaries(FontSourceBase[] fontSources, bool throwsIfNoRegisteredFonts)
        {
            if (throwsIfNoRegisteredFonts && (fontSources == null || fontSources.Length == 0))
            {
                throw new Exception(
                    FontsResources.ERR__FONT_TOOLKIT_NEEDS_AT_LEAST_ONE_VALID_FONT_SOURCE_THAT_CONTAINS_ONE_OR_MORE_VALID_FONTS_TO_BE_SET);
            }

            List<RecordSource> openTypeFontFaces = new List<RecordSource>();

            // Every source appends into the same list, so faces from later sources follow those
            // from earlier ones.
            foreach (FontSourceBase fontSource in fontSources)
            {
                fontSource.ReadFontFaces(openTypeFontFaces);
            }

            _registeredFontFamilies = new Dictionary<string, FontFamily>(StringComparer.InvariantCultureIgnoreCase);
            FontFamily fontFamily;
            foreach (RecordSource openTypeFontFace in openTypeFontFaces)
            {
                // A face whose name is already a key joins that family. Otherwise a new family is
                // created and registered under each name-table string not yet taken, so on a
                // collision the first family keeps the key. Keys compare case-insensitively with
                // the invariant culture, so "Arial" and "ARIAL" match.
                if (!_registeredFontFamilies.TryGetValue(openTypeFontFace.GetName(), out fontFamily))
                {
                    fontFamily = new FontFamily(this, openTypeFontFace.GetName(), true);
                    foreach (string alias in openTypeFontFace.NameStrings.Table.Values)
                    {
                        if (!_registeredFontFamilies.ContainsKey(alias))
                        {
                            _registeredFontFamilies.Add(alias, fontFamily);
                        }
                    }
                }

                // The face is added to the family in both cases.
                fontFamily.AddFontFile(openTypeFontFace);
            }

            // This must run after the dictionary is complete, since it builds FaceEntry objects
            // from its values.
            ProcessFonts();

            if (throwsIfNoRegisteredFonts && _registeredFontFamilies.Count == 0)
            {
                throw new Exception(FontsResources.ERR__NONE_OF_THE_FOUND_FONTS_WAS_A_VALID_DOCUMENT_FONT);
            }
        }

        private void ProcessFonts()
        {
            // Own families come first, so when this manager and its parent both have a family with
            // the same Name, the child's family gets the entry. The ContainsKey test also skips
            // the repeated values produced by alias keys.
            IEnumerable<FontFamily> fontFamilies = _registeredFontFamilies.Values;
            if (null != _parent)
            {
                fontFamilies = fontFamilies.Concat(_parent._registeredFontFamilies.Values);
            }
            _fontsWithDefaultEncoding = new Dictionary<string, FaceEntry>(StringComparer.InvariantCultureIgnoreCase);

            foreach (FontFamily familyKvp in fontFamilies)
            {
                if (!_fontsWithDefaultEncoding.ContainsKey(familyKvp.Name))
                {
                    byte[] signature = familyKvp.GetFingerPrintSignature();
                    FaceEntry fontInfoDict = new FaceEntry(this);
                    fontInfoDict.SetFamily(familyKvp);
                    fontInfoDict.SetBytes(signature);

                    _fontsWithDefaultEncoding.Add(familyKvp.Name, fontInfoDict);
                }
            }
        }

        /// <summary>
        /// Set the array of font sources used to register fonts with the font manager.
        /// </summary>
        /// <param name="fontSources">Array of font sources used to register fonts with the font manager.</param>
        public static void SetFontsSources(params FontSourceBase[] fontSources)
        {
            lock (_syncRoot)
            {
                _fontSources = fontSources;
                _default = null;
            }
        }

        /// <summary>
        /// Retrieves a list of font sources used to register fonts with the font manager.
        /// </summary>
        public static FontSourceBase[] GetFontsSources()
        {
            return _fontSources;
        }

        /// <summary>
        /// Here the parent is consulted first, so for a name registered in both managers the
        /// parent's family is returned.
        /// </summary>
        internal bool TryGetFamily(string familyName, out FontFamily fontFamily)
        {
            if (_parent != null && _parent._registeredFontFamilies.TryGetValue(familyName, out fontFamily))
            {
                return true;
            }

            return _registeredFontFamilies.TryGetValue(familyName, out fontFamily);
        }

        internal FontFamily FindFallbackFamily(string familyName)
        {
            // Fallback always uses the root manager's families and throws if it has none.
            // Preferred keys are tried in a fixed order (arial, helvetica, timesnewroman, times),
            // case-insensitively. If none is registered, whichever family the dictionary
            // enumerates first is returned.
            if (GetRoot()._registeredFontFamilies.Count == 0)
            {
                throw new Exception(FontsResources.ERR__FONT_TOOLKIT_HAVENT_FOUND_ANY_PROPER_FONT_FILES);
            }

            FontFamily fontFamily;
            if (GetRoot()._registeredFontFamilies.TryGetValue("arial", out fontFamily))
            {
                return fontFamily;
            }
            if (GetRoot()._registeredFontFamilies.TryGetValue("helvetica", out fontFamily))
            {
                return fontFamily;
            }
            if (GetRoot()._registeredFontFamilies.TryGetValue("timesnewroman", out fontFamily))
            {
                return fontFamily;
            }
            if (GetRoot()._registeredFontFamilies.TryGetValue("times", out fontFamily))
            {
                return fontFamily;
            }

            return GetRoot()._registeredFontFamilies.Values.First();
        }

        internal Font GetFontForCodePoint(Font currentFont, int character)
        {
            Font font = currentFont;

            // The current font is kept when its typeface has the glyph; only otherwise is a
            // substitute searched for.
            if (!currentFont.Typeface.HasGlyph(character))
            {
                font = FindFontWithGlyph(currentFont, character);
            }

            return font;
        }

        internal Font FindFontWithGlyph(Font font, int character)
        {
            FaceEntry fontInfo;
            // A family without a FaceEntry cannot be matched, so the font comes back unchanged;
            // the same happens below when no candidate has the glyph.
            if (!_fontsWithDefaultEncoding.TryGetValue(font.FontFamily.Name, out fontInfo))
            {
                return font;
            }

            // Candidates are ordered by fingerprint distance, nearest first, and include the
            // family's own entry at distance 0. The first family whose best matching typeface has
            // the glyph wins, and the new Font copies size, style, spacing, scaling and kerning
            // from the original.
            for (int i = 0; i < fontInfo.GetCandidates().Count; i++)
            {
                FaceEntry fontInfo2 = fontInfo.GetCandidates()[i].GetCandidate();
                if (fontInfo2.GetFamily().GetBestMatchingFamilyTypeface().HasGlyph(character))
                {
                    return new Font(fontInfo2.GetFamily(), font.Size, font.Style, font.Spacing, font.Scaling, font.Kerning);
                }
            }

            return font;
        }

        private void OnMissingGlyphFallbackFontFound(ContentEventArgs e)
        {
            MissingGlyphFallbackFontFound?.Invoke(this, e);
        }

        /// <summary>
        /// Pairs a reference FaceEntry with a candidate and stores the squared distance between
        /// their fingerprint signatures, computed once in the constructor.
        /// </summary>
        private sealed class FaceDistance : IComparable<FaceDistance>
        {
            private FaceEntry _fontInfo;
            private FaceEntry _targetFontInfo;

            private int _distance;

            public FaceDistance(FaceEntry fontInfo, FaceEntry targetFontInfo)
            {
                SetReference(fontInfo);
                SetCandidate(targetFontInfo);

                SetDistance(ComputeSquaredDistance(fontInfo.GetBytes(), GetCandidate().GetBytes()));
            }

            public FaceEntry GetReference()
            {
                return _fontInfo;
            }

            public void SetReference(FaceEntry fontInfo)
            {
                _fontInfo = fontInfo;
            }

            public FaceEntry GetCandidate()
            {
                return _targetFontInfo;
            }

            public void SetCandidate(FaceEntry targetFontInfo)
            {
                _targetFontInfo = targetFontInfo;
            }

            public int GetDistance()
            {
                return _distance;
            }

            public void SetDistance(int distance)
            {
                _distance = distance;
            }

            /// <summary>
            /// Sums squared byte differences over the length of signature1, so signature2 must be
            /// at least as long. For [10, 20] and [13, 16] the result is (-3)² + 4² = 9 + 16 = 25.
            /// </summary>
            internal static int ComputeSquaredDistance(byte[] signature1, byte[] signature2)
            {
                int distance = 0;
                for (int i = 0; i < signature1.Length; i++)
                {
                    int tDif = signature1[i] - signature2[i];
                    distance += tDif * tDif;
                }
                return distance;
            }

            /// <summary>
            /// Orders by ascending distance; equal distances compare as 0.
            /// </summary>
            public int CompareTo(FaceDistance other)
            {
                if (GetDistance() < other.GetDistance())
                {
                    return -1;
                }
                else if (GetDistance() > other.GetDistance())
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Per-family record in _fontsWithDefaultEncoding, holding the family, its fingerprint, a
        /// lazily built candidate list and a lazily created character map.
        /// </summary>
        private sealed class FaceEntry
        {
            private FontManager _parentFontManager;

            private FontFamily _fontFamily;
            private byte[] _fingerPrintSignature;
            private List<FaceDistance> _allFontWeights;

            public Dictionary<char, FaceEntry> charFallbacks;

            public FaceEntry(FontManager fontManager)
            {
                _parentFontManager = fontManager;
            }

            public FontFamily GetFamily()
            {
                return _fontFamily;
            }

            public void SetFamily(FontFamily fontFamily)
            {
                _fontFamily = fontFamily;
            }

            public byte[] GetBytes()
            {
                return _fingerPrintSignature;
            }

            public void SetBytes(byte[] fingerPrintSignature)
            {
                _fingerPrintSignature = fingerPrintSignature;
            }

            // Sorted by distance
            public List<FaceDistance> GetCandidates()
            {
                // Built once under a lock on this entry, measuring the distance to every entry of
                // the owning manager, itself included. OrderBy is stable, so equal distances keep
                // the dictionary's enumeration order. The first call must come after ProcessFonts
                // has filled the dictionary, and entries added later are not reflected.
                if (_allFontWeights == null)
                {
                    lock (this)
                    {
                        if (null == _allFontWeights)
                        {
                            _allFontWeights = _parentFontManager._fontsWithDefaultEncoding.Values.Select(
                                kvp => new FaceDistance(this, kvp)
                            ).OrderBy(p => p.GetDistance()).ToList();
                        }
                    }
                }

                return _allFontWeights;
            }

            public Dictionary<char, FaceEntry> GetCharFallbacks()
            {
                // Created empty on the first request with the same double-checked pattern; every
                // caller then gets the same dictionary instance.
                if (null == charFallbacks)
                {
                    lock (this)
                    {
                        if (null == charFallbacks)
                        {
                            charFallbacks = new Dictionary<char, FaceEntry>();
                        }
                    }
                }

                return charFallbacks;
            }
        }
    }
}
