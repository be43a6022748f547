/*
 * Wraps a read-only CellModel list and produces context-shifted clones of all items as
 * PositionedItem values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class ItemSet
{
    private readonly ReadOnlyCollection<CellModel> list;

    public ItemSet(ReadOnlyCollection<CellModel> list)
    {
        this.list = list;
    }

    public ReadOnlyCollection<CellModel> GetItems()
    {
        return this.list;
    }

    public List<PositionedItem> ResolveAll(FormulaContext context)
    {
        // Keeps source order and builds a new list on each call; Cast throws if a clone is not a
        // PositionedItem.
        return this.GetItems().Select(c => c.CloneShifted(context)).Cast<PositionedItem>().ToList();
    }
}
