/// <summary>
/// Switches an element between an active and a default state by writing string entries into
/// configuration stores. Without a parent it uses its own entries. When the parent's content holds
/// exactly two items, it pairs their stores so one takes a non-default key and the other the
/// default. Any other item count changes nothing and reports inactive.
/// </summary>
internal sealed class SwitchableStateElement : ElementBase2
{
    private string primaryKey = ResourceStrings2.DecodeString(1197374203);

    private string secondaryKey = ResourceStrings2.DecodeString(1197374102);

    internal SwitchableStateElement(ColorProfileHolder holder)
        : base(holder)
    {
        ProfileHolder = holder;
    }

    internal SwitchableStateElement(ConfigStore store)
        : base(store)
    {
    }

    /// <summary>
    /// Without a parent, the element is active when its own entry is non-empty and differs from the
    /// default string; with two items, the first item's entry must also differ from one further
    /// decoded string.
    /// </summary>
    public bool HasActiveValue()
    {
        bool result;
        if (!HasParent())
        {
            string text = GetEntries().GetString(ResourceStrings2.DecodeString(1197372699));
            result = text.Length > 0 && text != ResourceStrings2.DecodeString(1197374102);
        }
        else if (GetParent().GetContent().GetItems().Length == 2)
        {
            string text2 = GetItemStore(0).GetEntries().GetString(ResourceStrings2.DecodeString(1197372699));
            result = text2.Length > 0 && text2 != ResourceStrings2.DecodeString(1197374102) && text2 != ResourceStrings2.DecodeString(1197374198);
        }
        else
        {
            result = false;
        }
        return result;
    }

    public void ApplyState(bool active)
    {
        if (!HasParent())
        {
            // The same text goes into both entries so they stay in step.
            string text = (active ? GetActiveValue() : ResourceStrings2.DecodeString(1197374102));
            GetEntries().SetString(ResourceStrings2.DecodeString(1197372699), text);
            GetEntries().SetString(ResourceStrings2.DecodeString(1197374146), text);
        }
        else if (GetParent().GetContent().GetItems().Length == 2)
        {
            if (active)
            {
                // When active, item 0 takes its first non-default listed key, then item 1 takes
                // the default key if it is listed, otherwise item 0's key; an empty key writes
                // nothing.
                string key = FindKey(GetItemStore(0), false, string.Empty);
                ApplyKey(GetItemStore(0), key);
                key = FindKey(GetItemStore(1), true, key);
                ApplyKey(GetItemStore(1), key);
            }
            else
            {
                // When inactive, the same steps run with the items swapped: item 1 takes a
                // non-default key and item 0 the default one.
                string key = FindKey(GetItemStore(1), false, string.Empty);
                ApplyKey(GetItemStore(1), key);
                key = FindKey(GetItemStore(0), true, key);
                ApplyKey(GetItemStore(0), key);
            }
        }

        // Looks two levels down for a nested list store and returns the first key, in key order,
        // whose equality with the default string matches matchDefault; if either store is missing
        // or nothing matches, it returns current.
        static string FindKey(ConfigStore store, bool matchDefault, string current)
        {
            if (store.GetEntries()[ResourceStrings2.DecodeString(1197374136)] is ConfigStore container
                && container.GetEntries()[ResourceStrings2.DecodeString(1197374095)] is ConfigStore list)
            {
                foreach (string key in list.GetEntries().Keys)
                {
                    if ((key == ResourceStrings2.DecodeString(1197374102)) == matchDefault)
                    {
                        return key;
                    }
                }
            }
            return current;
        }

        static void ApplyKey(ConfigStore store, string key)
        {
            if (key.Length != 0)
            {
                store.GetEntries().SetString(ResourceStrings2.DecodeString(1197372699), key);
                store.GetEntries().SetString(ResourceStrings2.DecodeString(1197374146), key);
            }
        }
    }

    /// <summary>
    /// Callers first check for exactly two items; an item that is not a ContentBox, or whose source
    /// is not a ConfigStore, makes the cast throw.
    /// </summary>
    private ConfigStore GetItemStore(int index)
    {
        return (ConfigStore)((ContentBox)GetParent().GetContent().GetItems()[index]).GetSource();
    }

    public string GetPrimaryKey()
    {
        return primaryKey;
    }

    public void SetPrimaryKey(string value)
    {
        primaryKey = value;
    }

    public string GetSecondaryKey()
    {
        return secondaryKey;
    }

    public void SetSecondaryKey(string value)
    {
        secondaryKey = value;
    }

    internal override MetaInfo Meta => MetaProvider.GetMetaInfo();

    public sealed class MetaProvider : ElementBaseMeta
    {
        private static MetaInfo metaInfo;

        internal static MetaInfo GetMetaInfo()
        {
            return metaInfo ?? (metaInfo = MetaFactory.Create(typeof(MetaProvider)));
        }
    }
}
