/*
 * Collects small helpers for document layout and barcode output: list-label numbering, a tracker
 * of the layout canvases that hold each paragraph or table row during floated layout, a base type
 * for parser tokens, a sparse series of doubles keyed by integer, array and string utilities, and
 * a grid that lays codeword bits out diagonally. Apart from QrMatrix filling its grid with
 * ArrayHelpers.Fill, the types work independently. ElementCanvasTracker is the stateful one. Each
 * element stores its own position in the tracker's list, so RecordCanvases must run for an element
 * before the query methods look it up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using Cyledex.Barcodes;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Tables;
using DecodeHintType = ZXing.DecodeHintType;

/// <summary>
/// Turns positive integers into list labels in either case: letters that repeat once the count
/// passes 26, or greedy Roman numerals.
/// </summary>
internal sealed class NumeralConverter
{
    public NumeralConverter()
    {
    }
    /// <summary>
    /// Values run in descending order, and each is paired by index with a symbol in
    /// upperRomanSymbols. The pairs 900, 400, 90, 40, 9 and 4 let the greedy loop emit subtractive
    /// forms without looking ahead.
    /// </summary>
    private static readonly int[] romanValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] upperRomanSymbols = new string[] { ResourceStrings.hwa(1626224661), ResourceStrings.hwa(1626238039), ResourceStrings.hwa(1626224733), ResourceStrings.hwa(1626237998), ResourceStrings.hwa(1626224709), ResourceStrings.hwa(1626237989), ResourceStrings.hwa(1626224669), ResourceStrings.hwa(1626238012), ResourceStrings.hwa(1626224829), ResourceStrings.hwa(1626238003), ResourceStrings.hwa(1626224813), ResourceStrings.hwa(1626237962), ResourceStrings.hwa(1626224693)  };
    /// <summary>
    /// Must stay below upperRomanSymbols, because static fields initialize in textual order and
    /// Select would otherwise run on null.
    /// </summary>
    private static readonly string[] lowerRomanSymbols = upperRomanSymbols.Select(LowerCaseConverter.Instance.ToLowerText).ToArray<string>();
    public static string ToLetterLabel(int number, bool lowerCase)
    {
        // The letter is (number-1) mod 26 added to 'a' (97) or 'A' (65), repeated (number-1)/26+1
        // times. So 3 gives "C", 27 gives "AA" and 53 gives "AAA".
        return number == 0 ? string.Empty : new string((char)(((number - 1) % 26) + (lowerCase ? 97 : 65)), ((number - 1) / 26) + 1);
    }
    public static string ToRomanNumeral(int number, bool lowerCase)
    {
        if (number == 0)
            return string.Empty;
        string[] symbols = lowerCase ? lowerRomanSymbols : upperRomanSymbols;
        StringBuilder builder = new StringBuilder(4);
        // For each value from the largest down, the loop subtracts it and appends the matching
        // symbol for as long as it fits. For 1994 it takes 1000, 900, 90 and 4, one symbol each.
        // Numbers below 1 produce no output, and 4000 or more repeats the 1000 symbol.
        for (int index = 0; index < 13; index++)
        {
            while (number >= romanValues[index])
            {
                number -= romanValues[index];
                builder.Append(symbols[index]);
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Supplies the lowering method that serves as the Select delegate for lowerRomanSymbols.
    /// </summary>
    [Serializable]
    private sealed class LowerCaseConverter
    {
        public static readonly LowerCaseConverter Instance = new LowerCaseConverter();
        public LowerCaseConverter()
        {
        }
        /// <summary>
        /// string.ToLower follows the current culture.
        /// </summary>
        internal string ToLowerText(string text) => text.ToLower();
    }
}
internal sealed partial class ElementCanvasTracker
{
    /// <summary>
    /// Supplies the story location and layout mode that gate both recording and resetting.
    /// </summary>
    private LayoutContext layoutContext;
    /// <summary>
    /// An element's layout index, assigned in RecordCanvases, is its position in this list. The
    /// capacity of 500 only presizes it.
    /// </summary>
    private List<ElementEntry> entries = new List<ElementEntry>(500);
    public ElementCanvasTracker(LayoutContext context)
    {
        layoutContext = context;
    }
    /// <summary>
    /// Records which canvases hold an element, only for floated layout. GetLayoutIndex() holds the element's
    /// index in entries, with -1 meaning not yet tracked. A null canvas argument leaves that slot
    /// as it was, and at least one of the two must be non-null.
    /// </summary>
    public void RecordCanvases(Element element, LayoutNode primaryCanvas, LayoutNode secondaryCanvas)
    {
        if (layoutContext.GetStoryLocation() != StoryLocation.Floated)
            return;
        if (layoutContext.GetMode() != LayoutMode.Normal)
            return;
        // Uses whichever canvas was passed, and tracks the element only when that canvas sits
        // inside a ColumnBox.
        if ((primaryCanvas ?? secondaryCanvas).GetAncestor<ColumnBox>() == null)
            return;
        ElementEntry entry;
        // An untracked element takes the next list position as its layout index before its entry
        // is appended, which keeps the two in step.
        if (element.GetLayoutIndex() == -1)
        {
            element.SetLayoutIndex(entries.Count);
            entry = new ElementEntry(element);
            entries.Add(entry);
        }
        else
        {
            entry = entries[element.GetLayoutIndex()];
        }
        if (primaryCanvas != null)
            entry.SetPrimaryCanvas(primaryCanvas);
        if (secondaryCanvas != null)
            entry.SetSecondaryCanvas(secondaryCanvas);
    }
    /// <summary>
    /// Clears both canvases of this element's entry and of every later entry, so they read as
    /// unplaced until recorded again. The entries stay in the list and keep their indexes. Runs
    /// only for elements in a Body story and in Normal mode.
    /// </summary>
    public void ResetFromElement(Element element)
    {
        if (!(element.FindAncestor<Story>() is Body))
            return;
        if (layoutContext.GetMode() != LayoutMode.Normal)
            return;
        int startIndex = element.GetLayoutIndex();
        for (int index = startIndex; index < entries.Count; index++)
        {
            entries[index].SetPrimaryCanvas(null);
            entries[index].SetSecondaryCanvas(null);
        }
    }
    /// <summary>
    /// Walks back over earlier paragraphs and rows to find content already placed in the same block
    /// at this level or shallower. On reaching a table cell or row that contains the element, the
    /// walk jumps to that row's index and climbs one canvas level before going on. It returns true
    /// at once if the block's section part ended with a forced break.
    /// </summary>
    public bool HasPriorCanvasContent(Element element)
    {
        _ = entries[element.GetLayoutIndex()];
        // Needs a recorded primary canvas, which GetCanvasLevel also reads.
        LayoutNode canvas = entries[element.GetLayoutIndex()].GetPrimaryCanvas();
        ColumnBox block = canvas.GetAncestor<ColumnBox>() ?? null;
        int level = entries[element.GetLayoutIndex()].GetCanvasLevel();
        if (block.GetSectionElement().IsForcedBreak())
            return true;
        int index = element.GetLayoutIndex();
        while (index > 0)
        {
            index--;
            {
                ElementEntry previous = entries[index];
                if (previous.GetElement() is Paragraph || previous.GetElement() is TableRow)
                {
                    // Earlier content counts only if it has a recorded secondary canvas that lies
                    // outside any Bounds, at the same or a shallower level. Anything else is
                    // passed over.
                    if (previous.GetSecondaryCanvas() != null && (previous.GetSecondaryCanvas().GetAncestor<Bounds>() == null && previous.GetCanvasLevel() <= level))
                    {
                        // Either case triggers the jump. One is a table-cell canvas with an
                        // earlier entry at the same level in a different canvas. The other is an
                        // earlier row that contains the element. The loop's decrement then resumes
                        // the scan just before that row, comparing at the parent canvas's level.
                        if (canvas.GetKind() == ElementKind.TableCell && previous.GetCanvasLevel() == level && previous.GetSecondaryCanvas() != canvas || previous.GetElement() is TableRow && ((TableRow)previous.GetElement()).IsAncestorOf(element))
                        {
                            index = previous.GetElement().FindAncestorOrSelf<TableRow>().GetLayoutIndex();
                            _ = entries[index];
                            canvas = canvas.GetParent();
                            level = canvas.GetLevel();
                            continue;
                        }
                        else if (previous.GetSecondaryCanvas().GetAncestor<ColumnBox>() != block)
                        {
                            break;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Compares the ColumnBox around the element's recorded primary canvas with block, so the
    /// element must have been recorded.
    /// </summary>
    public bool IsInPrimaryCanvas(Element element, ColumnBox block)
    {
        _ = entries[element.GetLayoutIndex()];
        return entries[element.GetLayoutIndex()].GetPrimaryCanvas().GetAncestor<ColumnBox>() == block;
    }
    /// <summary>
    /// Same test against the secondary canvas, which must have been recorded.
    /// </summary>
    public bool IsInSecondaryCanvas(Element element, ColumnBox block)
    {
        _ = entries[element.GetLayoutIndex()];
        return entries[element.GetLayoutIndex()].GetSecondaryCanvas().GetAncestor<ColumnBox>() == block;
    }
    /// <summary>
    /// Pairs an element with the canvases last recorded for it. Its level is always that of the
    /// primary canvas.
    /// </summary>
    private sealed class ElementEntry
    {
        private Element element;
        private LayoutNode primaryCanvas;
        private LayoutNode secondaryCanvas;
        public ElementEntry(Element value)
        {
            SetElement(value);
        }
        public Element GetElement() => element;
        private void SetElement(Element value) => element = value;
        public int GetCanvasLevel() => GetPrimaryCanvas().GetLevel();
        public LayoutNode GetPrimaryCanvas() => primaryCanvas;
        public void SetPrimaryCanvas(LayoutNode value) => primaryCanvas = value;
        public LayoutNode GetSecondaryCanvas() => secondaryCanvas;
        public void SetSecondaryCanvas(LayoutNode value) => secondaryCanvas = value;
        /// <summary>
        /// Builds a debug line from the level, the element and both canvases, using a
        /// ResourceStrings placeholder wherever a canvas is missing.
        /// </summary>
        public override string ToString()
        {
            string canvases = string.Empty;
            canvases += GetPrimaryCanvas()?.ToString() ?? ResourceStrings.hwa(1626268187);
            canvases += ResourceStrings.hwa(1626268177) + (GetSecondaryCanvas()?.ToString() ?? ResourceStrings.hwa(1626268187));
            string levelText = (GetPrimaryCanvas() ?? GetSecondaryCanvas()) == null ? ResourceStrings.hwa(1626268389) : ResourceStrings.hwa(1626268410) + GetCanvasLevel().ToString();
            return levelText + ResourceStrings.hwa(1626223256) + GetElement().ToString() + ResourceStrings.hwa(1626223256) + canvases;
        }
    }
}
/// <summary>
/// Asks code access security whether unrestricted registry and DNS permissions are granted. Each
/// call builds a new permission object and returns a bool without demanding the permission.
/// </summary>
internal sealed class PermissionProbe : PermissionCheckBase
{
    public PermissionProbe()
    {
    }
    public bool CanAccessRegistry() => SecurityManager.IsGranted(new RegistryPermission(PermissionState.Unrestricted));
    public bool CanAccessDns() => SecurityManager.IsGranted(new DnsPermission(PermissionState.Unrestricted));
}
/// <summary>
/// Base for tokens that locate their text in the ParseContext by start and length instead of
/// holding a copy.
/// </summary>
internal abstract class LexicalToken
{
    internal ParseContext owner;
    private string text;
    internal int start;
    internal int length;
    private int tag;
    internal int depth;
    internal TokenKind kind;
    /// <summary>
    /// The token registers itself with its owner on construction. Start and end tokens also go into
    /// their own lists, and every token goes into the full list in creation order.
    /// </summary>
    internal LexicalToken(ParseContext context, TokenKind tokenKind)
    {
        owner = context;
        kind = tokenKind;
        if (tokenKind == TokenKind.Start)
        {
            owner.GetStartTokens().Add(this);
        }
        else if (tokenKind == TokenKind.End)
        {
            owner.GetEndTokens().Add(this);
        }
        owner.GetTokens().Add(this);
    }
    public string GetText()
    {
        // Cuts the text from the owner on first use and caches it, so start and length must be set
        // before the first call, and later changes to them are not seen. SetText replaces the
        // cached text outright.
        if (text == null)
        {
            text = owner.GetText().Substring(start, length);
        }
        return text;
    }
    internal void SetText(string value) => text = value;
    public TokenKind GetKind() => kind;
    public int GetTag() => tag;
    internal void SetTag(int value) => tag = value;
    public int GetDepth() => depth;
    public int GetStart() => start;
}
/// <summary>
/// Stores doubles by integer key in one list: a dense base for keys 0 to baseCount-1, followed by
/// at most one contiguous run of keys from gapStart to GetGapEnd. Keys outside both read as 0.
/// </summary>
internal sealed class SparseSeries
{
    /// <summary>
    /// Number of leading entries whose key equals their list position.
    /// </summary>
    private int baseCount;
    /// <summary>
    /// First key of the trailing run, or -1 when there is no run.
    /// </summary>
    private int gapStart = -1;
    private List<IndexedHeight<int, double>> entries = new List<IndexedHeight<int, double>>();
    public SparseSeries()
    {
    }
    /// <summary>
    /// Maps a key to its list position. With base keys 0-2 and a run of 10-13, key 1 gives 1 and
    /// key 12 gives 3+12-10=5, while keys 5 and 14 are not stored. With no run, keys at or past
    /// baseCount take the first branch and fail the bounds check, since the list then holds only
    /// the base.
    /// </summary>
    private bool TryGetStorageIndex(int key, out int storageIndex)
    {
        if (key >= gapStart && (gapStart != -1 || key >= baseCount))
        {
            storageIndex = baseCount + key - gapStart;
            if (storageIndex >= entries.Count)
            {
                storageIndex = -1;
                return false;
            }
        }
        else if (key >= baseCount)
        {
            storageIndex = -1;
            return false;
        }
        else
            storageIndex = key;
        return true;
    }
    public double GetValue(int key) => TryGetStorageIndex(key, out int storageIndex) ? entries[storageIndex].GetValue() : 0d;
    public bool TryGetValue(int key, out double value)
    {
        if (TryGetStorageIndex(key, out int storageIndex))
        {
            value = entries[storageIndex].GetValue();
            return true;
        }
        value = 0d;
        return false;
    }
    public void SetValue(int key, double value, bool inBase)
    {
        IndexedHeight<int, double> entry = new IndexedHeight<int, double>(key, value);
        int storageIndex;
        // A base write may overwrite any existing position or append exactly at the end. Appending
        // is refused once a run exists, because that position belongs to the run.
        if (inBase)
        {
            // Writing past Count would leave a hole in the dense base, so it throws.
            if (key > entries.Count)
                throw new Exception(string.Format(ResourceStrings.hwa(1626268455), key));
            storageIndex = key;
            if (key == entries.Count)
            {
                if (gapStart > -1)
                    throw new Exception(string.Format(ResourceStrings.hwa(1626268601), key));
                baseCount++;
            }
        }
        else
        {
            // The first non-base write fixes the key where the run starts.
            if (gapStart == -1)
                gapStart = key;
            storageIndex = baseCount + key - gapStart;
            // A write beyond the run's end pads the missing keys with 0. With base 0-2 and a run
            // holding only key 10, writing key 13 gives position 6, past Count 4. Keys 11 and 12
            // are added as zeros, and then 13 is appended.
            if (storageIndex > entries.Count)
            {
                for (int missingKey = GetGapEnd() + 1; missingKey < key; missingKey++)
                {
                    entries.Add(new IndexedHeight<int, double>(missingKey, 0d));
                }
            }
        }
        if (storageIndex < entries.Count)
            entries[storageIndex] = entry;
        else
            entries.Add(entry);
    }
    /// <summary>
    /// Truncates the list at the key's position, dropping that key and every later one. A key that
    /// is not stored but lies at or before the run's end removes the whole run. With base 0-2 and a
    /// run of 10-13, key 5 cuts at position 3, which leaves only the base and clears gapStart. Key
    /// 12 cuts at 5, which leaves the run as 10-11. A key past the run does nothing.
    /// </summary>
    public void RemoveFrom(int key)
    {
        if (!TryGetStorageIndex(key, out int storageIndex))
        {
            if (gapStart == -1 || key > GetGapEnd())
                return;
            storageIndex = baseCount;
        }
        // Removes at the same position Count-storageIndex times, since each removal shifts the
        // tail down.
        for (int index = entries.Count - 1; index >= storageIndex; index--)
        {
            entries.RemoveAt(storageIndex);
        }
        // An emptied run no longer exists, and a cut inside the base shrinks the base to what
        // remains.
        if (entries.Count == baseCount)
            gapStart = -1;
        if (entries.Count < baseCount)
            baseCount = entries.Count;
    }
    /// <summary>
    /// Adds values for keys fromKey to toKey inclusive, after ToRangeIndex clamps both bounds to
    /// stored positions. Keys between the base and the run add nothing. With base 0-2 and a run of
    /// 10-13, SumRange(1, 11) sums positions 1-4 (keys 1, 2, 10 and 11), and SumRange(5, 20) sums
    /// positions 3-6 (keys 10-13).
    /// </summary>
    public double SumRange(int fromKey, int toKey)
    {
        double sum = 0d;
        int first = ToRangeIndex(fromKey, true);
        int last = ToRangeIndex(toKey, false);
        for (int index = first; index <= last; index++)
        {
            sum += entries[index].GetValue();
        }
        return sum;
    }
    /// <summary>
    /// A stored key maps to its own position. Otherwise a start bound moves forward: to 0 below
    /// zero, to the run's first position between base and run, or to int.MaxValue past everything,
    /// which empties the sum. An end bound moves back: to the last position past the run, to the
    /// base's last between base and run, or to int.MinValue when nothing precedes it.
    /// </summary>
    private int ToRangeIndex(int key, bool isStart)
    {
        if (key >= 0 && key < baseCount)
            return key;
        if (gapStart > -1 && key >= gapStart && key <= GetGapEnd())
            return baseCount + key - gapStart;
        return isStart ? (key < 0 ? 0 : (key >= gapStart ? int.MaxValue : gapStart > -1 ? baseCount : 0)) : (key < 0 ? int.MinValue : (key >= gapStart ? entries.Count - 1 : baseCount > 0 ? baseCount - 1 : int.MinValue));
    }
    public List<IndexedHeight<int, double>> GetEntries() => entries;
    public int GetBaseCount() => baseCount;
    public int GetGapStart() => gapStart == -1 ? -1 : gapStart;
    /// <summary>
    /// Last key of the run, that is gapStart plus the run's length minus one, or -1 when there is
    /// no run.
    /// </summary>
    public int GetGapEnd() => gapStart == -1 ? -1 : gapStart + entries.Count - 1 - baseCount;
    public int ToStorageIndex(int index, out bool isGapStart)
    {
        // Set for the list position where the run begins, provided the base is non-empty.
        isGapStart = baseCount > 0 && index == baseCount;
        return ToStorageIndex(index);
    }
    /// <summary>
    /// Converts a list position back to its key: with base 0-2 and a run from 10, position 4 gives
    /// 10+4-3=11. Positions below 0 or above Count throw.
    /// </summary>
    public int ToStorageIndex(int index) => index < 0 || index > entries.Count ? throw new Exception(string.Format(ResourceStrings.hwa(1626266634), index)) : index < baseCount ? index : gapStart + index - baseCount;
}
/// <summary>
/// Holds a byte array and an offset into it. Both setters are internal, so only this assembly fills
/// them in.
/// </summary>
internal sealed class ByteBufferSource : BufferBase
{
    private byte[] buffer;
    private int offset;
    public ByteBufferSource() { }
    public byte[] GetBuffer() => buffer;
    internal void SetBuffer(byte[] value) => buffer = value;
    public int GetOffset() => offset;
    internal void SetOffset(int value) => offset = value;
}
internal static class ArrayHelpers
{
    /// <summary>
    /// Copies the characters from sourceStart up to but not including sourceEnd into destination,
    /// starting at destinationStart. Only the indexers check bounds.
    /// </summary>
    public static void CopyChars(string source, int sourceStart, int sourceEnd, char[] destination, int destinationStart)
    {
        int sourceIndex = sourceStart, destinationIndex = destinationStart;
        while (sourceIndex < sourceEnd)
        {
            destination[destinationIndex] = source[sourceIndex];
            sourceIndex++;
            destinationIndex++;
        }
    }
    /// <summary>
    /// Adds new T() items or removes items from the end until list.Count equals size.
    /// </summary>
    public static void ResizeList<T>(IList<T> list, int size) where T : new()
    {
        while (size > list.Count)
        {
            list.Add(new T());
        }
        while (size < list.Count)
        {
            list.RemoveAt(list.Count - 1);
        }
    }
    public static string[] ToStringArray(ICollection<string> collection)
    {
        string[] result = new string[collection.Count];
        collection.CopyTo(result, 0);
        return result;
    }
    /// <summary>
    /// Appends a separator after every item and then cuts the last one off, so Join("-", [1, 2, 3])
    /// builds "1-2-3-" and returns "1-2-3". A null separator acts as empty, and null values give an
    /// empty string.
    /// </summary>
    public static string Join<T>(string separator, IEnumerable<T> values)
    {
        StringBuilder builder = new StringBuilder();
        separator = separator ?? string.Empty;
        if (values != null)
        {
            foreach (T item in values)
            {
                builder.Append(item);
                builder.Append(separator);
            }
            if (builder.Length > 0)
                builder.Length -= separator.Length;
        }
        return builder.ToString();
    }
    public static void Fill<T>(T[] array, T value)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = value;
        }
    }
    /// <summary>
    /// start is inclusive and end exclusive.
    /// </summary>
    public static void Fill<T>(T[] array, int start, int end, T value)
    {
        for (int i = start; i < end; i++)
        {
            array[i] = value;
        }
    }
    /// <summary>
    /// Zero gives an empty string. A negative value gives its 32-bit two's complement form,
    /// because the shift is done on the unsigned bits.
    /// </summary>
    public static string ToBinaryString(int value)
    {
        char[] array = new char[32];
        int length = 0;
        for (uint bits = (uint)value; bits != 0; bits >>= 1)
        {
            array[length++] = (bits & 1) == 1 ? '1' : '0';
        }
        Array.Reverse(array, 0, length);
        return new string(array, 0, length);
    }
    /// <summary>
    /// Each pass clears the lowest set bit, so the loop runs once per set bit: 12 (1100) becomes 8
    /// and then 0, giving 2. A negative value counts its two's complement bits, so -1 gives 32, as
    /// long as the subtraction runs unchecked.
    /// </summary>
    public static int CountSetBits(int value)
    {
        int result = 0;
        while (value != 0)
        {
            value &= value - 1;
            result++;
        }
        return result;
    }
    /// <summary>
    /// A null dictionary or a missing hint yields defaultValue. A present value is cast to T, which
    /// throws InvalidCastException if it holds another type.
    /// </summary>
    public static T GetDecodeHint<T>(IDictionary<DecodeHintType, object> hints, DecodeHintType hintType, T defaultValue) => hints == null ? defaultValue : hints.ContainsKey(hintType) ? (T)hints[hintType] : defaultValue;
}
/// <summary>
/// Lays out 8-bit codewords, one per character of codewordText, in a columns by rows grid.
/// Placement follows a diagonal zigzag, with special shapes near the corners.
/// </summary>
internal sealed class QrMatrix
{
    private readonly string codewords;
    private readonly int rows;
    private readonly int columns;
    /// <summary>
    /// Row-major, one byte per module: 2 means not yet placed, and 0 or 1 is a placed bit.
    /// </summary>
    private readonly byte[] modules;
    public QrMatrix(string codewordText, int columnCount, int rowCount)
    {
        codewords = codewordText;
        columns = columnCount;
        rows = rowCount;
        modules = new byte[columnCount * rowCount];
        ArrayHelpers.Fill<byte>(modules, 2);
    }
    public int GetHeight() => rows;
    public int GetWidth() => columns;
    public byte[] GetModules() => modules;
    public bool GetModule(int column, int row) => modules[row * columns + column] == 1;
    public void SetModule(int column, int row, bool value) => modules[row * columns + column] = (byte)(value ? 1 : 0);
    /// <summary>
    /// True once the module holds 0 or 1. An unplaced module (value 2) gives false.
    /// </summary>
    public bool IsEmptyModule(int column, int row) => modules[row * columns + column] < 2;
    public void PlaceCodewords()
    {
        // Starts at row 4, column 0, with position counting codewords. Each outer pass sweeps
        // up-right and then down-left across the grid, placing a codeword wherever the anchor
        // module is still 2.
        int position = 0, row = 4, column = 0;
        do
        {
            // Each corner check fires only when the sweep's anchor reaches that spot, and which
            // checks apply depends on rows and columns modulo 4 or 8. Each one that fires consumes
            // a codeword.
            if (row == rows && column == 0)
            {
                PlaceCorner1(position++);
            }
            if (row == rows - 2 && column == 0 && columns % 4 != 0)
            {
                PlaceCorner2(position++);
            }
            if (row == rows - 2 && column == 0 && columns % 8 == 4)
            {
                PlaceCorner3(position++);
            }
            if (row == rows + 4 && column == 2 && columns % 8 == 0)
            {
                PlaceCorner4(position++);
            }
            do
            {
                if (row < rows && column >= 0 && !IsEmptyModule(column, row))
                {
                    PlaceUtah(row, column, position++);
                }
                // Steps up-right by two rows and two columns. Anchors outside the grid are
                // skipped, not placed.
                row -= 2;
                column += 2;
            } while (row >= 0 && column < columns);
            // Turns by moving down one row and right three columns before sweeping down-left.
            row++;
            column += 3;
            do
            {
                if (row >= 0 && column < columns && !IsEmptyModule(column, row))
                {
                    PlaceUtah(row, column, position++);
                }
                row += 2;
                column -= 2;
            } while (row < rows && column >= 0);
            // Turns again by moving down three rows and right one column.
            row += 3;
            column++;
        } while (row < rows || column < columns);
        // If the bottom-right module is still unplaced after all codewords, it and the module
        // diagonally above-left of it are both set to 1.
        if (!IsEmptyModule(columns - 1, rows - 1))
        {
            SetModule(columns - 1, rows - 1, true);
            SetModule(columns - 2, rows - 2, true);
        }
    }
    /// <summary>
    /// Bit 1 is the most significant, so bit 3 tests the mask 1 &lt;&lt; 5 = 32. A negative
    /// coordinate wraps to the opposite edge and shifts the other coordinate by 4 - (size + 4) % 8.
    /// With 10 rows, row -1 becomes 9 and the column moves by 4 - 14 % 8 = -2.
    /// </summary>
    private void PlaceBit(int row, int column, int position, int bit)
    {
        if (row < 0)
        {
            row += rows;
            column += 4 - (rows + 4) % 8;
        }
        if (column < 0)
        {
            column += columns;
            row += 4 - (columns + 4) % 8;
        }
        int value = codewords[position];
        value &= 1 << (8 - bit);
        SetModule(column, row, value != 0);
    }
    /// <summary>
    /// Places the eight bits of one codeword in a fixed shape whose last bit sits at (row, column).
    /// Two bits go in the row two above, three in the row above and three in the anchor row, each
    /// at most two columns to the left.
    /// </summary>
    private void PlaceUtah(int row, int column, int position)
    {
        PlaceBit(row - 2, column - 2, position, 1);
        PlaceBit(row - 2, column - 1, position, 2);
        PlaceBit(row - 1, column - 2, position, 3);
        PlaceBit(row - 1, column - 1, position, 4);
        PlaceBit(row - 1, column, position, 5);
        PlaceBit(row, column - 2, position, 6);
        PlaceBit(row, column - 1, position, 7);
        PlaceBit(row, column, position, 8);
    }
    /// <summary>
    /// Bits 1-3 go along the left end of the bottom row, bit 4 at the top row's second-to-last
    /// column, and bits 5-8 down the last column from the top.
    /// </summary>
    private void PlaceCorner1(int position)
    {
        PlaceBit(rows - 1, 0, position, 1);
        PlaceBit(rows - 1, 1, position, 2);
        PlaceBit(rows - 1, 2, position, 3);
        PlaceBit(0, columns - 2, position, 4);
        PlaceBit(0, columns - 1, position, 5);
        PlaceBit(1, columns - 1, position, 6);
        PlaceBit(2, columns - 1, position, 7);
        PlaceBit(3, columns - 1, position, 8);
    }
    /// <summary>
    /// Bits 1-3 go up the bottom three rows of the first column, bits 4-7 across the last four
    /// columns of the top row, and bit 8 just below the top-right module.
    /// </summary>
    private void PlaceCorner2(int position)
    {
        PlaceBit(rows - 3, 0, position, 1);
        PlaceBit(rows - 2, 0, position, 2);
        PlaceBit(rows - 1, 0, position, 3);
        PlaceBit(0, columns - 4, position, 4);
        PlaceBit(0, columns - 3, position, 5);
        PlaceBit(0, columns - 2, position, 6);
        PlaceBit(0, columns - 1, position, 7);
        PlaceBit(1, columns - 1, position, 8);
    }
    /// <summary>
    /// Uses the same first-column bits as PlaceCorner2, then bit 4 at the top row's second-to-last
    /// column and bits 5-8 down the last column.
    /// </summary>
    private void PlaceCorner3(int position)
    {
        PlaceBit(rows - 3, 0, position, 1);
        PlaceBit(rows - 2, 0, position, 2);
        PlaceBit(rows - 1, 0, position, 3);
        PlaceBit(0, columns - 2, position, 4);
        PlaceBit(0, columns - 1, position, 5);
        PlaceBit(1, columns - 1, position, 6);
        PlaceBit(2, columns - 1, position, 7);
        PlaceBit(3, columns - 1, position, 8);
    }
    /// <summary>
    /// Bits 1-2 go at the bottom-left and bottom-right modules, and bits 3-8 fill a three-by-two
    /// block at the top-right.
    /// </summary>
    private void PlaceCorner4(int position)
    {
        PlaceBit(rows - 1, 0, position, 1);
        PlaceBit(rows - 1, columns - 1, position, 2);
        PlaceBit(0, columns - 3, position, 3);
        PlaceBit(0, columns - 2, position, 4);
        PlaceBit(0, columns - 1, position, 5);
        PlaceBit(1, columns - 3, position, 6);
        PlaceBit(1, columns - 2, position, 7);
        PlaceBit(1, columns - 1, position, 8);
    }
}
/// <summary>
/// Holds XName constants that all share XmlNamespace. Each name is combined from that namespace and
/// a ResourceStrings.hwa lookup before the class is first used.
/// </summary>
internal static class XmlNames7
{
    public static readonly XNamespace XmlNamespace = ResourceStrings.hwa(1626304295);
    public static readonly XName XmlName01 = XmlNamespace + ResourceStrings.hwa(1626304488);
    public static readonly XName XmlName02 = XmlNamespace + ResourceStrings.hwa(1626304510);
    public static readonly XName XmlName03 = XmlNamespace + ResourceStrings.hwa(1626304497);
    public static readonly XName XmlName04 = XmlNamespace + ResourceStrings.hwa(1626304455);
    public static readonly XName XmlName05 = XmlNamespace + ResourceStrings.hwa(1626304473);
    public static readonly XName XmlName06 = XmlNamespace + ResourceStrings.hwa(1626304427);
    public static readonly XName XmlName07 = XmlNamespace + ResourceStrings.hwa(1626304418);
    public static readonly XName XmlName08 = XmlNamespace + ResourceStrings.hwa(1626306169);
    public static readonly XName XmlName09 = XmlNamespace + ResourceStrings.hwa(1626304398);
    public static readonly XName XmlName10 = XmlNamespace + ResourceStrings.hwa(1626304385);
    public static readonly XName XmlName11 = XmlNamespace + ResourceStrings.hwa(1626304405);
    public static readonly XName XmlName12 = XmlNamespace + ResourceStrings.hwa(1626302568);
    public static readonly XName XmlName13 = XmlNamespace + ResourceStrings.hwa(1626302587);
    public static readonly XName XmlName14 = XmlNamespace + ResourceStrings.hwa(1626302541);
    public static readonly XName XmlName15 = XmlNamespace + ResourceStrings.hwa(1626302557);
    public static readonly XName XmlName16 = XmlNamespace + ResourceStrings.hwa(1626302544);
    public static readonly XName XmlName17 = XmlNamespace + ResourceStrings.hwa(1626307717);
    public static readonly XName XmlName18 = XmlNamespace + ResourceStrings.hwa(1626307739);
    public static readonly XName XmlName19 = XmlNamespace + ResourceStrings.hwa(1626302496);
    public static readonly XName XmlName20 = XmlNamespace + ResourceStrings.hwa(1626302512);
    public static readonly XName XmlName21 = XmlNamespace + ResourceStrings.hwa(1626302469);
    public static readonly XName XmlName22 = XmlNamespace + ResourceStrings.hwa(1626302491);
    public static readonly XName XmlName23 = XmlNamespace + ResourceStrings.hwa(1626302696);
    public static readonly XName XmlName24 = XmlNamespace + ResourceStrings.hwa(1626308059);
    public static readonly XName XmlName25 = XmlNamespace + ResourceStrings.hwa(1626302717);
    public static readonly XName XmlName26 = XmlNamespace + ResourceStrings.hwa(1626302668);
    public static readonly XName XmlName27 = XmlNamespace + ResourceStrings.hwa(1626302686);
    public static readonly XName XmlName28 = XmlNamespace + ResourceStrings.hwa(1626302637);
    public static readonly XName XmlName29 = XmlNamespace + ResourceStrings.hwa(1626302628);
    public static readonly XName XmlName30 = XmlNamespace + ResourceStrings.hwa(1626302644);
    public static readonly XName XmlName31 = XmlNamespace + ResourceStrings.hwa(1626302595);
    public static readonly XName XmlName32 = XmlNamespace + ResourceStrings.hwa(1626302611);
    public static readonly XName XmlName33 = XmlNamespace + ResourceStrings.hwa(1626230139);
    public static readonly XName XmlName34 = XmlNamespace + ResourceStrings.hwa(1626302820);
    public static readonly XName XmlName35 = XmlNamespace + ResourceStrings.hwa(1626302799);
    public static readonly XName XmlName36 = XmlNamespace + ResourceStrings.hwa(1626302786);
    public static readonly XName XmlName37 = XmlNamespace + ResourceStrings.hwa(1626245784);
    public static readonly XName XmlName38 = XmlNamespace + ResourceStrings.hwa(1626302806);
    public static readonly XName XmlName39 = XmlNamespace + ResourceStrings.hwa(1626307100);
    public static readonly XName XmlName40 = XmlNamespace + ResourceStrings.hwa(1626302762);
    public static readonly XName XmlName41 = XmlNamespace + ResourceStrings.hwa(1626302774);
    public static readonly XName XmlName42 = XmlNamespace + ResourceStrings.hwa(1626302731);
    public static readonly XName XmlName43 = XmlNamespace + ResourceStrings.hwa(1626302749);
    public static readonly XName XmlName44 = XmlNamespace + ResourceStrings.hwa(1626307285);
    public static readonly XName XmlName45 = XmlNamespace + ResourceStrings.hwa(1626303499);
    public static readonly XName XmlName46 = XmlNamespace + ResourceStrings.hwa(1626307444);
    public static readonly XName XmlName47 = XmlNamespace + ResourceStrings.hwa(1626307352);
    public static readonly XName XmlName48 = XmlNamespace + ResourceStrings.hwa(1626235861);
    public static readonly XName XmlName49 = XmlNamespace + ResourceStrings.hwa(1626302958);
    public static readonly XName XmlName50 = XmlNamespace + ResourceStrings.hwa(1626302974);
    public static readonly XName XmlName51 = XmlNamespace + ResourceStrings.hwa(1626302927);
    public static readonly XName XmlName52 = XmlNamespace + ResourceStrings.hwa(1626225109);
    public static readonly XName XmlName53 = XmlNamespace + ResourceStrings.hwa(1626304053);
    public static readonly XName XmlName54 = XmlNamespace + ResourceStrings.hwa(1626302912);
    public static readonly XName XmlName55 = XmlNamespace + ResourceStrings.hwa(1626302891);
    public static readonly XName XmlName56 = XmlNamespace + ResourceStrings.hwa(1626302904);
    public static readonly XName XmlName57 = XmlNamespace + ResourceStrings.hwa(1626304201);
    public static readonly XName XmlName58 = XmlNamespace + ResourceStrings.hwa(1626302854);
    public static readonly XName XmlName59 = XmlNamespace + ResourceStrings.hwa(1626302873);
}
