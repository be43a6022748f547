namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// Represents a padding, which is an empty area between the border and the content area of the paragraph.
  /// </summary>
  public struct Padding
  {
    #region variables
    /// <summary>
    /// A default Padding has all four lengths at Length's default value. Only the constructors set
    /// the fields, so a Padding never changes after creation.
    /// </summary>
    private Length left;
    private Length top;
    private Length right;
    private Length bottom;
    #endregion

    #region constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="Padding"/> structure that all sides have the same given length.
    /// </summary>
    /// <param name="all">Length for the padding on all sides.</param>
    public Padding(Length all)
    {
      // A struct constructor must assign every field before it returns. The chained assignment
      // does this in one statement and gives four equal sides.
      left = top = right = bottom = all;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Padding"/> structure with the specified four lengths.
    /// </summary>
    /// <param name="left">Length for the left side.</param>
    /// <param name="top">Length for the top.</param>
    /// <param name="right">Length for the right side.</param>
    /// <param name="bottom">Length for the bottom.</param>
    public Padding(Length left, Length top, Length right, Length bottom)
    {
      // Arguments come in left, top, right, bottom order. Swapping two of them still compiles,
      // because all four are Length.
      this.left = left;
      this.top = top;
      this.right = right;
      this.bottom = bottom;
    }
    #endregion

    /// <summary>
    /// Built once through the explicit conversion from a number to Length, so every side of None
    /// holds that zero length.
    /// </summary>
    static readonly Padding none = new Padding((Length)0);
    
    /// <summary>
    /// Gets a <see cref="Padding"/> with zero-length on each side.
    /// </summary>
    /// <value>The <see cref="Padding"/> with a zero-length on each side.</value>
    public static Padding None
    {
      // Returns a copy of the static value, so no caller can change None for other callers.
      get { return none; }
    }

    #region properties
    /// <summary>
    /// Gets the padding length of the left.
    /// </summary>
    /// <value>The left.</value>
    public Length Left
    {
      get { return this.left; }
    }

    /// <summary>
    /// Gets the padding length of the top.
    /// </summary>
    /// <value>The top.</value>
    public Length Top
    {
      get { return this.top; }
    }

    /// <summary>
    /// Gets the padding length of the right.
    /// </summary>
    /// <value>The right.</value>
    public Length Right
    {
      get { return this.right; }
    }

    /// <summary>
    /// Gets the padding length of the bottom.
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
    /// Tests whether two <see cref="Padding"/> structures are equal.
    /// </summary>
    /// <param name="p1">The left side.</param>
    /// <param name="p2">The right side.</param>
    /// <returns>True if the objects are identical; false otherwise.</returns>
    public static bool operator ==(Padding p1, Padding p2)
    {
      // Two paddings are equal only when all four sides compare equal under Length's == operator.
      return p1.left == p2.left && p1.top == p2.top && p1.right == p2.right && p1.bottom == p2.bottom;
    }

    /// <summary>
    /// Tests whether two <see cref="Padding"/> structures are different.
    /// </summary>
    /// <param name="p1">The left side.</param>
    /// <param name="p2">The right side.</param>
    /// <returns>True if the objects are different; false otherwise.</returns>
    public static bool operator !=(Padding p1, Padding p2)
    {
      return !(p1 == p2);
    }

    /// <summary>
    /// Indicates whether the current padding is equal to another object. Return true if 
    /// the objects are identical; false otherwise.
    /// </summary>
    /// <returns>True if the current object is equal to the other; false otherwise.</returns>
    /// <exclude />
    public override bool Equals(object obj)
    {
      // Null and any object that is not a Padding are never equal, including a Margin with the
      // same four lengths.
      if (!(obj is Padding))
        return false;
      return this == (Padding)obj;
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
