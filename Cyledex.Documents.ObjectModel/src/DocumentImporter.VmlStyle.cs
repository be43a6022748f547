// The older reader's method moved into the built importer: BodyConverter's ParseStyleMap, moved out of
// DocumentConverter.BodyConverter.VmlShapes.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build) under the name the importer's VML reader uses.
using System;
using System.Collections.Generic;

internal sealed partial class DocumentImporter
{
    private sealed partial class VmlShapeConverter
    {
        /// <summary>
        /// Extracts a dictionary of key-value pairs from a given style string
        /// </summary>
        /// <param name="style">Style string</param>
        /// <returns>Returns a dictionary of key-value pairs</returns>
        private Dictionary<string, string> ParseShapeStyleAttribute(string style)
        {
            // Entries are separated by ';' and empty entries are dropped.
            string[] entries = style.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> styleMap = new Dictionary<string, string>();
            for (int i = 0; i < entries.Length; i++)
            {
                string[] pair = entries[i].Split(new[] { ':' });
                // An entry needs exactly one ':'. A value that itself contains a colon, or an
                // entry without one, is ignored.
                if (pair.Length == 2)
                {
                    // Keys are trimmed and lower-cased, while values keep their case. For a
                    // duplicate key the first occurrence wins, so "Width:10pt;width:5pt" yields
                    // width = 10pt.
                    string key = pair[0].Trim().ToLower();
                    if (!styleMap.ContainsKey(key))
                    {
                        styleMap.Add(pair[0].Trim().ToLower(), pair[1].Trim());
                    }
                }
            }
            return styleMap;
        }
    }
}
