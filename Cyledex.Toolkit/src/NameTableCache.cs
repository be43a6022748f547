/*
 * Implements XmlNameTable by forwarding every Add and Get to an inner NameTable, so equal names
 * resolve to one shared string instance.
 */
using System.Xml;

internal sealed class NameTableCache : XmlNameTable
{
    private NameTable _nameTable = new NameTable();

    public NameTableCache()
    {
    }

    public override string Add(string array)
    {
        return _nameTable.Add(array);
    }

    public override string Add(char[] array, int offset, int length)
    {
        return _nameTable.Add(array, offset, length);
    }

    public override string Get(string array)
    {
        return _nameTable.Get(array);
    }

    public override string Get(char[] array, int offset, int length)
    {
        return _nameTable.Get(array, offset, length);
    }

    /// <summary>
    /// Get returns null for a name not yet stored, and then Add stores it. Either way the caller
    /// receives the table's single instance of that name.
    /// </summary>
    internal string GetOrAddName(string name)
    {
        string existing = Get(name);
        if (existing == null)
            return Add(name);

        return existing;
    }
}
