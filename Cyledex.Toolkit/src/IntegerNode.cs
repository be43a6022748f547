using System;

/// <summary>
/// Represents a node holding an integer value.
/// </summary>
internal sealed class IntegerNode : NodeBase
{
    int _value;

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    public int GetValue()
    {
        return _value;
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetValue(int value)
    {
        _value = value;
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The copy.</returns>
    public IntegerNode CopyNode()
    {
        // The cast requires the base clone to produce an IntegerNode.
        return (IntegerNode)CloneCore();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The copy.</returns>
    protected override VisitableNode CloneCore()
    {
        // No copying is added beyond the base, so whether _value carries over depends on the base
        // clone.
        return base.CloneCore();
    }
    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
        // Invariant culture keeps the text the same on every machine.
        return _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Visits the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    internal override void Accept(ShapeVisitor visitor)
    {
        // Every integer is emitted followed by a newline.
        visitor.Visit(this.ToString() + "\n");
    }
}
