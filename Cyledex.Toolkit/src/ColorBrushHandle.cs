/// <summary>
/// Represents a brush handle that paints with a single color.
/// </summary>
internal sealed class ColorBrushHandle : BrushHandle
{
    private Color2 value;

    /// <summary>
    /// Initialize a new instance of <see cref="ColorBrushHandle" /> class for the specified color.
    /// </summary>
    /// <param name="name">Brush color.</param>
    public ColorBrushHandle(Color2 name)
    {
        SetValue(name);
    }

    /// <summary>
    /// Get the brush color.
    /// </summary>
    public Color2 GetValue()
    {
        return value;
    }

    /// <summary>
    /// Set the brush color.
    /// </summary>
    public void SetValue(Color2 name)
    {
        value = name;
    }

    /// <returns>A string that represents the current instance.</returns>
    public override string ToString()
    {
        return GetValue().ToString();
    }

    /// <returns>True if current instance equals <paramref name="obj"/>, false - otherwise.</returns>
    public override bool Equals(object obj)
    {
        // A null argument fails this type test, so Equals(null) returns false.
        if (!(obj is ColorBrushHandle))
            return false;

        var other = (ColorBrushHandle)obj;
        return GetValue() == other.GetValue();
    }

    /// <returns>The hash code for the current instance.</returns>
    public override int GetHashCode()
    {
        // Only the colour feeds the hash, matching Equals; recolouring via SetValue changes the
        // hash, so a brush held as a dictionary key must not be recoloured.
        return GetValue().GetHashCode();
    }

    /// <summary>
    /// Converts (implicitly) an instance of the type <see cref="Color2"/> into an instance of the type <see cref="ColorBrushHandle"/>.
    /// </summary>
    /// <param name="name">Brush color.</param>
    /// <returns>A new instance of the type <see cref="ColorBrushHandle"/> containing the specified color.</returns>
    public static implicit operator ColorBrushHandle(Color2 name)
    {
        // Each conversion allocates a new brush, so one colour converted twice gives equal but
        // distinct instances.
        return new ColorBrushHandle(name);
    }

    /// <summary>
    /// Determines whether two <see cref="ColorBrushHandle"/> instances are equal.
    /// </summary>
    public static bool operator ==(ColorBrushHandle elem1, ColorBrushHandle elem2)
    {
        // ReferenceEquals avoids re-entering this operator, which would recurse endlessly. The
        // both-null test must come first so two null brushes compare equal.
        if (ReferenceEquals(elem1, null) && ReferenceEquals(elem2, null))
            return true;
        if (ReferenceEquals(elem1, null) || ReferenceEquals(elem2, null))
            return false;
        return elem1.GetValue() == elem2.GetValue();
    }

    /// <summary>
    /// Determines whether two <see cref="ColorBrushHandle"/> instances are not equal.
    /// </summary>
    public static bool operator !=(ColorBrushHandle elem1, ColorBrushHandle elem2)
    {
        return !(elem1 == elem2);
    }
}
