/// <summary>
/// Represents a brush that fills with a single color.
/// </summary>
internal sealed class FallbackBrush : BrushHandle
{
    private ArgbColor payload;
    /// <summary>
    /// Creates a new <seealso cref="FallbackBrush"/> using the specified <seealso cref="ArgbColor"/>
    /// </summary>
    public FallbackBrush(ArgbColor color)
    {
        SetPayload(color);
    }
    /// <summary>
    /// Gets the color of this <seealso cref="FallbackBrush"/>
    /// </summary>
    public ArgbColor GetPayload()
    {
        return payload;
    }
    /// <summary>
    /// Sets the color of this <seealso cref="FallbackBrush"/>
    /// </summary>
    public void SetPayload(ArgbColor color)
    {
        payload = color;
    }
    /// <summary>
    /// Gets a string representing this object
    /// </summary>
    public override string ToString()
    {
        return GetPayload().ToString();
    }
    /// <summary>
    /// Determines whether this <see cref="FallbackBrush"/> is equal to another object.
    /// </summary>
    /// <param name="obj">Another <seealso cref="FallbackBrush"/></param>
    /// <returns>True if equal, false if not</returns>
    public override bool Equals(object obj)
    {
        // A null argument fails this type test and yields false.
        if (obj is FallbackBrush)
        {
            FallbackBrush other = (FallbackBrush)obj;
            return GetPayload() == other.GetPayload();
        }
        else
            return false;
    }
    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // The hash comes from the color alone, so brushes that are equal by color hash alike.
        // Because SetPayload changes the color, a brush should not be recolored while it is a key
        // in a hashed collection.
        return GetPayload().GetHashCode();
    }
    /// <summary>
    /// Converts an <seealso cref="ArgbColor"/> object into a <seealso cref="FallbackBrush"/> object
    /// </summary>
    public static implicit operator FallbackBrush(ArgbColor color)
    {
        // Each conversion creates a new brush.
        return new FallbackBrush(color);
    }
    /// <summary>
    /// Compares two <seealso cref="FallbackBrush"/> objects and determines if they are equal
    /// </summary>
    public static bool operator ==(FallbackBrush p1, FallbackBrush p2)
    {
        // Casting to object keeps these null checks from calling this operator again and
        // recursing. Two null brushes count as equal; one null never equals a brush.
        if ((object)p1 == null && (object)p2 == null)
            return true;
        else if ((object)p1 == null || (object)p2 == null)
            return false;
        else
            return p1.GetPayload() == p2.GetPayload();
    }
    /// <summary>
    /// Compares two <seealso cref="FallbackBrush"/> objects and determines if they are not equal
    /// </summary>
    public static bool operator !=(FallbackBrush p1, FallbackBrush p2)
    {
        // Defined as the negation of == so both operators always agree.
        return !(p1 == p2);
    }
}
