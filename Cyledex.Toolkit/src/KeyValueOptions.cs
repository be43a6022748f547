/*
 * Parses text of the form key=value;key=value into pairs. The pairs are kept both in input order
 * and grouped by key, so callers can read all pairs, all pairs for one key, or the first value of
 * a key. Parsing happens once in the constructor, and the static GetValue parses and looks up in a
 * single call.
 */
using System;
using System.Collections.Generic;

internal sealed class KeyValueOptions
{
    internal readonly string SourceText;

    private List<KeyValuePair<string, string>> _pairs;
    private Dictionary<string, List<KeyValuePair<string, string>>> _pairsByKey;

    internal KeyValueOptions() : this(null)
    {
    }

    internal KeyValueOptions(string text)
    {
        SourceText = text;
        _pairs = new List<KeyValuePair<string, string>>();
        _pairsByKey = new Dictionary<string, List<KeyValuePair<string, string>>>();
        Parse(text);
    }

    internal static string GetValue(string text, string key)
    {
        KeyValueOptions options = new KeyValueOptions(text);
        return options.GetFirstValue(key);
    }

    internal List<KeyValuePair<string, string>> GetPairs(string key)
    {
        // A null key returns the internal list of all pairs itself rather than a copy, while an
        // unknown key returns a new empty list.
        if (key == null)
            return _pairs;

        // Keys were lowercased during parsing but the lookup compares the key as given, so only a
        // lowercase key can match.
        if (!_pairsByKey.ContainsKey(key))
            return new List<KeyValuePair<string, string>>();

        return _pairsByKey[key];
    }

    internal string GetFirstValue(string key)
    {
        if (key == null)
            throw new ArgumentNullException();

        List<KeyValuePair<string, string>> pairs = GetPairs(key);
        if (pairs.Count == 0)
            return string.Empty;

        // Values are stored untrimmed and are trimmed only here.
        return pairs[0].Value.Trim();
    }

    private void Parse(string text)
    {
        _pairs.Clear();
        _pairsByKey.Clear();

        if (text == null)
            return;

        foreach (string part in text.Split(';'))
        {
            if (part.Length == 0)
                continue;

            // Only the first '=' splits the part, so " B = x=y" gives key "b" and value " x=y",
            // and a part without '=' gets an empty value.
            string[] keyAndValue = part.Split(new[] { '=' }, 2);
            if (keyAndValue.Length == 0)
                continue;

            KeyValuePair<string, string> pair = new KeyValuePair<string, string>(
                keyAndValue[0].Trim().ToLower(),
                keyAndValue.Length < 2 ? string.Empty : keyAndValue[1]);
            _pairs.Add(pair);

            List<KeyValuePair<string, string>> pairsForKey;
            if (!_pairsByKey.ContainsKey(pair.Key))
            {
                pairsForKey = new List<KeyValuePair<string, string>>();
                _pairsByKey[pair.Key] = pairsForKey;
            }
            else
            {
                pairsForKey = _pairsByKey[pair.Key];
            }

            pairsForKey.Add(pair);
        }
    }
}
