/*
 * Splits a section's page area into text-column canvases and defines a record type that adds a
 * column index to the RecordBase2 values. ColumnCanvasLayout asks its parent BodyCanvasBuilder for
 * a section canvas, then attaches ChildCanvas columns to it. Each new column takes the index after
 * its predecessor, wrapping to 0 after the last one. Its position and width come from the
 * section's TextColumns. IndexedLayoutBox keeps its column index in equality, hashing, copying and
 * deconstruction.
 */
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class ColumnCanvasLayout : CanvasProviderBase
{
    public ColumnCanvasLayout(CanvasContext context, BodyCanvasBuilder builder)
        : base(context, builder)
    {
    }

    public override BreakScope GetKind()
    {
        return BreakScope.TextColumn;
    }

    /// <summary>
    /// The parent must be a BodyCanvasBuilder or the cast throws. The first column is built with no
    /// predecessor, so it always gets index 0 and is registered on the new section canvas.
    /// </summary>
    public ChildCanvas CreateCanvas(Cyledex.Toolkit.Documents.Section section, int pagesCountPlaceholder, bool isHeader)
    {
        SectionCanvas2 canvas = ((BodyCanvasBuilder)GetParent()).CreateBodyCanvas(section, pagesCountPlaceholder, isHeader);
        ChildCanvas container = CreateChildColumn(canvas, null);
        this.AddChildCanvas(canvas, container);
        return container;
    }

    public void EnsureChildCanvases(SectionCanvas2 canvas)
    {
        // A TextColumns collection with a single entry gives the same count of 1 as a null
        // collection.
        int textColumnsCount = canvas.Section().PageSetup.TextColumns != null && canvas.Section().PageSetup.TextColumns.Count > 1 ? canvas.Section().PageSetup.TextColumns.Count : 1;

        // The loop starts at the existing child count, so it only adds the columns that are
        // missing. For example, 3 text columns and 1 existing child add columns 1 and 2. Each new
        // column is chained to the current last child, so the canvas must already hold one child,
        // as CreateCanvas ensures.
        for (int i = canvas.ChildCanvases.Count; i < textColumnsCount; i++)
        {
            ChildCanvas child = CreateChildColumn(canvas, (ChildCanvas)canvas.ChildCanvases.Last.Value);
            this.AddChildCanvas(canvas, child);
        }
    }

    public override bool IsLastColumn(Cyledex.Toolkit.Documents.Pagination.Canvas canvas)
    {
        Cyledex.Toolkit.Documents.Section section = ((ChildCanvas)canvas).GetContainer().Section();
        ChildCanvas column = (ChildCanvas)canvas;
        // A null or empty collection means one column, so every canvas counts as last. Otherwise
        // only the canvas whose index equals Count - 1 is last.
        if (section.PageSetup.TextColumns == null || section.PageSetup.TextColumns.Count == 0
            || column.GetTextColumnIndex() == section.PageSetup.TextColumns.Count - 1)
        {
            return true;
        }

        return false;
    }

    public override Cyledex.Toolkit.Documents.Pagination.Canvas GetFirstChildCanvas(Cyledex.Toolkit.Documents.Pagination.Canvas prev, Cyledex.Toolkit.Documents.Pagination.Canvas current)
    {
        // The result depends only on prev's children; current is not used. The method returns null
        // when prev has no children.
        if (prev.ChildCanvases.Count > 0)
        {
            return prev.ChildCanvases.First.Value;
        }

        return null;
    }

    public override Cyledex.Toolkit.Documents.Pagination.Canvas CreateNextCanvas(Cyledex.Toolkit.Documents.Pagination.Canvas root, Cyledex.Toolkit.Documents.Pagination.Canvas prev, Cyledex.Toolkit.Documents.Pagination.Canvas current)
    {
        // root must be a SectionCanvas2 and prev a ChildCanvas (or null) for the casts to succeed.
        return CreateChildColumn((SectionCanvas2)root, (ChildCanvas)prev);
    }

    private ChildCanvas CreateChildColumn(SectionCanvas2 root, ChildCanvas prev)
    {
        Cyledex.Toolkit.Documents.Section section = root.Section();
        int textColumnsCount = section.PageSetup.TextColumns != null && section.PageSetup.TextColumns.Count > 0 ? section.PageSetup.TextColumns.Count : 1;
        int textColumnnIndex;
        // After the last column the index wraps back to 0. A null prev also starts at 0.
        if (prev == null || prev.GetTextColumnIndex() == textColumnsCount - 1)
        {
            textColumnnIndex = 0;
        }
        else
        {
            textColumnnIndex = prev.GetTextColumnIndex() + 1;
        }

        double startPos = 0;
        double height = 0;
        double width = root.Width;
        double maxHeight = root.MaxHeight;
        Cyledex.Toolkit.Documents.TextColumnCollection textColumns = section.PageSetup.TextColumns;
        // With a single column the canvas spans the full root width from position 0.
        if (textColumnsCount > 1)
        {
            width = textColumns[textColumnnIndex].Width.Points;
            // The start position is the sum of the width plus SpaceAfter of every preceding
            // column. For example, column 0 with width 200 and SpaceAfter 20 puts column 1 at 220.
            for (int i = 0; i <= textColumnnIndex; i++)
            {
                if (i > 0)
                {
                    startPos = startPos + (textColumns[i - 1].Width.Points + textColumns[i - 1].SpaceAfter.Points);
                }
            }
        }

        return new ChildCanvas(
            this,
            root.ChildCanvases,
            root,
            startPos,
            height,
            width,
            0,
            maxHeight,
            textColumnnIndex);
    }
}


/// <summary>
/// Equality, hashing and copies all include the column index alongside the base record values.
/// </summary>
internal sealed class IndexedLayoutBox : RecordBase2, System.IEquatable<IndexedLayoutBox>
{
    private int _columnIndex;

    public IndexedLayoutBox(string label, int columnIndex, int firstValue, int secondValue, int thirdValue, int fourthValue) : base(label, firstValue, secondValue, thirdValue, fourthValue)
    {
        this._columnIndex = columnIndex;
    }

    /// <summary>
    /// Copy constructor used by CreateCopy; the base constructor copies the inherited values.
    /// </summary>
    protected IndexedLayoutBox(IndexedLayoutBox other) : base(other)
    {
        this._columnIndex = other._columnIndex;
    }

    protected override System.Type GetEqualityType()
    {
        return typeof(IndexedLayoutBox);
    }

    /// <summary>
    /// Gets the column index.
    /// </summary>
    /// <returns>The column index.</returns>
    public int GetColumnIndex()
    {
        return this._columnIndex;
    }

    /// <summary>
    /// Sets the column index.
    /// </summary>
    /// <param name="value">The column index.</param>
    public void SetColumnIndex(int value)
    {
        // The column index feeds GetHashCode and Equals, so changing it changes the hash of an
        // instance already stored in a hashed collection.
        _ = this._columnIndex = value;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(
              ResourceStrings2.GetString(1197418636));
        _ = sb.Append(ResourceStrings2.GetString(1197425651));
        // The trailing space is added only when AppendFields reports output; this override always
        // returns true.
        if (this.AppendFields(sb))
        {
            _ = sb.Append(' ');
        }

        _ = sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// Appends the members to a string.
    /// </summary>
    /// <param name="sb">The string to append to.</param>
    /// <returns>True if any member is appended.</returns>
    protected override bool AppendFields(System.Text.StringBuilder sb)
    {
        // The separator goes in only if the base class wrote fields, so no separator leads the
        // output.
        if (base.AppendFields(sb))
        {
            _ = sb.Append(ResourceStrings2.GetString(1197406310));
        }

        _ = sb.Append(ResourceStrings2.GetString(1197418734));
        _ = sb.Append(this.GetColumnIndex().ToString());
        return true;
    }
    
    public static bool operator !=(IndexedLayoutBox left, IndexedLayoutBox right)
    {
        return !(left == right);
    }

    public static bool operator ==(IndexedLayoutBox left, IndexedLayoutBox right)
    {
        // The reference check covers two nulls; otherwise a non-null left decides through Equals.
        return ((left as object) == (right as object)) || (((object)left != null) && left.Equals(right));
    }

    /// <summary>
    /// Serves as a hash function for this type.
    /// </summary>
    /// <returns>A hash code for the current System.Object.</returns>
    public override int GetHashCode()
    {
        // Multiplies the base hash by a constant before adding the column index hash, so both
        // parts affect the result.
        return (base.GetHashCode() * -1521134295) +
               System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this._columnIndex);
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as IndexedLayoutBox);
    }

    /// <summary>
    /// Routes through Equals(object), so a RecordBase2 that is not an IndexedLayoutBox reaches the
    /// typed overload as null.
    /// </summary>
    public sealed override bool Equals(RecordBase2 other)
    {
        return ((object)this).Equals(other);
    }

    public bool Equals(IndexedLayoutBox other)
    {
        // Two instances are equal when they are the same reference, or when the base values match
        // and the column indexes are equal.
        return ((this as object) == (other as object)) || (base.Equals((RecordBase2)other) &&
               System.Collections.Generic.EqualityComparer<int>.Default.Equals(this._columnIndex, other._columnIndex));
    }

    public override RecordBase2 CreateCopy()
    {
        return new IndexedLayoutBox(this);
    }

    /// <summary>
    /// Provides deconstruction support for this type.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="columnIndex">The column index.</param>
    /// <param name="firstValue">The first value.</param>
    /// <param name="secondValue">The second value.</param>
    /// <param name="thirdValue">The third value.</param>
    /// <param name="fourthValue">The fourth value.</param>
    public void Deconstruct(out string label, out int columnIndex, out int firstValue, out int secondValue, out int thirdValue, out int fourthValue)
    {
        // Outputs follow the constructor's parameter order, so a deconstructed tuple can rebuild
        // an equal instance.
        label = this.GetLabel();
        columnIndex = this.GetColumnIndex();
        firstValue = this.GetFirstValue();
        secondValue = this.GetSecondValue();
        thirdValue = this.GetThirdValue();
        fourthValue = this.GetFourthValue();
    }
}
