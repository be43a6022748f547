/*
 * Exposes the selected entry of a dictionary-backed list as an index: the chosen value is stored
 * as text under one key, and the index is its position in an options array.
 */
using System;

internal sealed class ListSelection : DictionaryElement
{
    internal ListSelection(PdfDocument prev) : base(prev)
    {
        Document = prev;
    }

    internal ListSelection(ElementSource next) : base(next)
    {
    }

    public int GetSelectedIndex()
    {
        var href = GetDictionary().GetText(ResourceStrings.GetString(1626086235));
        // Yields -1 when the stored text is missing or matches no option.
        return GetIndex(href);
    }

    public void SetSelectedIndex(int value)
    {
        // The options array is looked up under a primary key, then under a fallback key; if
        // neither holds an array the call does nothing.
        var options = GetDictionary()[ResourceStrings.GetString(1626086276)] as ValueArray;
        if (options == null)
        {
            options = GetDictionary()[ResourceStrings.GetString(1626086374)] as ValueArray;
        }
        if (options != null)
        {
            var count = options.GetItems().Count;
            if (value < 0 || value >= count)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            else
            {
                // Stores the option's text, so reading back finds the first equal text entry; with
                // duplicate texts that is the lower index.
                GetDictionary().SetText(ResourceStrings.GetString(1626086235), options.GetItems()[value].ToString());
            }
        }
    }

    private int GetIndex(string source)
    {
        // Only the primary options key is searched, and only TextValue items can match.
        var options = GetDictionary()[ResourceStrings.GetString(1626086276)] as ValueArray;

        if (options != null)
        {
            var count = options.GetItems().Count;
            for (int i = 0; i < count; i++)
            {
                SerializableValue item = options.GetItems()[i];
                if (item is TextValue && item.ToString() == source)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    internal override MetaInfo Meta
    {
        get
        {
            return ListSelection.MetaCache.GetMeta();
        }
    }

    public sealed class MetaCache : DictionaryElement.ElementMeta
    {
        private static MetaInfo _meta;

        public MetaCache()
        {
        }

        internal static MetaInfo GetMeta()
        {
            // Built on first use and cached in the static field for all instances.
            return _meta ?? (_meta = MetaInfoFactory.Create(typeof(ListSelection.MetaCache)));
        }
    }
}
