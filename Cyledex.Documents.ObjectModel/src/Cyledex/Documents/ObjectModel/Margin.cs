namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// Represents a margin, which is an empty area outside of padding, border and bottom.
  /// </summary>
  public struct Margin
  {
    #region variables
    /// <summary>
    /// A default Margin has all four lengths at Length's default value. Only the constructors set
    /// the fields, so a Margin never changes after creation.
    /// </summary>
    private Length left;
    private Length top;
    private Length right;
    private Length bottom;
    #endregion

    /// <summary>A margin of zero on every side (merged for Cyledex.Documents' layout and renderer).</summary>
    internal static readonly Margin None = new Margin(Length.Zero);

    #region constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="Margin"/> structure that all sides have the same given length.
    /// </summary>
    /// <param name="all">Length for the margin on all sides.</param>
    public Margin(Length all)
    {
      // A struct constructor must assign every field before it returns. The chained assignment
      // does this in one statement and gives four equal sides.
      left = top = right = bottom = all;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Margin"/> structure with the specified four lengths.
    /// </summary>
    /// <param name="left">Length for the left side.</param>
    /// <param name="top">Length for the top.</param>
    /// <param name="right">Length for the right side.</param>
    /// <param name="bottom">Length for the bottom.</param>
    public Margin(Length left, Length top, Length right, Length bottom)
    {
      // Arguments come in left, top, right, bottom order. Swapping two of them still compiles,
      // because all four are Length.
      this.left = left;
      this.top = top;
      this.right = right;
      this.bottom = bottom;
    }
    #endregion

    #region properties
    /// <summary>
    /// Gets the length of the left margin.
    /// </summary>
    /// <value>The left.</value>
    public Length Left
    {
      get { return this.left; }
    }

    /// <summary>
    /// Gets the length of the top margin.
    /// </summary>
    /// <value>The top.</value>
    public Length Top
    {
      get { return this.top; }
    }

    /// <summary>
    /// Gets the length of the right margin.
    /// </summary>
    /// <value>The right.</value>
    public Length Right
    {
      get { return this.right; }
    }

    /// <summary>
    /// Gets the length of the bottom margin.
    /// </summary>
    /// <value>The bottom.</value>
    public Length Bottom
    {
      get { return this.bottom; }
    }

    #endregion

    #region methods
    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Each side is formatted by Length's own string conversion, in the same left, top, right,
      // bottom order.
      return string.Format("Left: {0}, Top: {1}, Right: {2}, Bottom: {3}", this.left, this.top, this.right, this.bottom);
    }

    #endregion

    #region overloaded operators
    /// <summary>
    /// Tests whether two <see cref="Margin"/> structures are equal.
    /// </summary>
    /// <param name="m1">The left side.</param>
    /// <param name="m2">The right side.</param>
    /// <returns>True if the objects are identical; false otherwise.</returns>
    public static bool operator ==(Margin m1, Margin m2)
    {
      // Two margins are equal only when all four sides compare equal under Length's == operator.
      return m1.left == m2.left && m1.top == m2.top && m1.right == m2.right && m1.bottom == m2.bottom;
    }

    /// <summary>
    /// Tests whether two <see cref="Margin"/> structures are different.
    /// </summary>
    /// <param name="m1">The left side.</param>
    /// <param name="m2">The right side.</param>
    /// <returns>True if the objects are different; false otherwise.</returns>
    public static bool operator !=(Margin m1, Margin m2)
    {
      return !(m1 == m2);
    }

    /// <summary>
    /// Indicates whether the current margin is equal to another object. Return true if 
    /// the objects are identical; false otherwise.
    /// </summary>
    /// <returns>True if the current object is equal to the other; false otherwise.</returns>
    /// <exclude />
    public override bool Equals(object obj)
    {
      // Null and any object that is not a Margin are never equal, including a Padding with the
      // same four lengths.
      if (!(obj is Margin))
        return false;
      return this == (Margin)obj;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A hash code for the current instance.</returns>
    /// <exclude />
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
    #endregion
  }
}
