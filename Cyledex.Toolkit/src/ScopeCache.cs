/*
 * Caches per-scope resources for a workbook: a fixed array of slots addressed by a 1-based index
 * and sized from the second holder, and a dictionary of content boxes keyed by the string form of
 * a packed position. It also exposes the workbook holder and, when one is present, an external
 * book taken from the second holder's document part.
 */
using Cyledex.Toolkit.Reporting.Word.Model;
using System;
using System.Collections.Generic;

internal sealed class ScopeCache
{
    private readonly CachedResource[] slots;

    private readonly ColorProfileHolder workbook;

    private readonly ColorProfileHolder.DocumentPart externalBookPart;

    private readonly Dictionary<string, ContentBox> entries = new Dictionary<string, ContentBox>();

    public ScopeCache(ColorProfileHolder container, ColorProfileHolder containerPlayChild)
    {
        if (container == null)
        {
            throw new ArgumentNullException("container");
        }

        if (containerPlayChild == null)
        {
            throw new ArgumentNullException("containerPlayChild");
        }

        workbook = container;
        externalBookPart = containerPlayChild.jlf();
        // The slot count is fixed here; valid indexes for GetSlot and SetSlot run from 1 to that
        // count.
        slots = new CachedResource[containerPlayChild.jlb()];
    }

    public ColorProfileHolder GetWorkbook()
    {
        return workbook;
    }

    public ColorProfileHolder GetExternalBook()
    {
        if (!externalBookPart.jml())
        { 
            return null;
        }

        return externalBookPart.jmm();
    }

    /// <param name="material">Element index (Indexing starts from 1.)</param>
    public CachedResource GetSlot(int material)
    {
        // Index 0, or an index one past the count, throws IndexOutOfRangeException.
        return slots[material - 1];
    }

    /// <param name="material">Element index (Indexing starts from 1.)</param>
    /// <param name="resource">The resource to store.</param>
    public void SetSlot(int material, CachedResource resource)
    {
        slots[material - 1] = resource;
    }

    public bool ContainsEntry(PackedPosition material)
    {
        // Positions are compared by their ToString text, so two positions with the same text share
        // one entry.
        return entries.ContainsKey(material.ToString());
    }

    public void SetEntry(PackedPosition material, ContentBox value)
    {
        entries[material.ToString()] = value;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a position with no entry; call ContainsEntry first.
    /// </summary>
    public ContentBox this[PackedPosition material] => entries[material.ToString()];
}
