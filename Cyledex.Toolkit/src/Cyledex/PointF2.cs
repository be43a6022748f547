namespace Cyledex;

/// <summary>
/// Represents a point in a two-dimensional coordinate system.
/// </summary>
internal struct PointF2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PointF2"/> struct.
    /// </summary>
    /// <param name="x">
    /// The x-coordinate of this <see cref="PointF2"/>.
    /// </param>
    /// <param name="y">
    /// The y-coordinate of this <see cref="PointF2"/>.
    /// </param>
    public PointF2(double x, double y)
    {
        // A struct constructor may not call instance methods such as SetX until every field is
        // definitely assigned, so both fields are zeroed first and then overwritten.
        this.x = 0;
        this.y = 0;
        SetX(x);
        SetY(y);
    }

    /// <summary>
    /// The x-coordinate of this <see cref="PointF2"/>.
    /// </summary>
    private double x;

    /// <summary>
    /// Marked readonly so reading a coordinate never changes the struct, letting callers holding a
    /// readonly copy call it without a defensive copy.
    /// </summary>
    public readonly double GetX() => x;

    /// <summary>
    /// The setters are private and only the constructor calls them, so a point's coordinates cannot
    /// change once it is built.
    /// </summary>
    private void SetX(double value) => x = value;

    /// <summary>
    /// The y-coordinate of this <see cref="PointF2"/>.
    /// </summary>
    private double y;

    public readonly double GetY() => y;

    private void SetY(double value) => y = value;

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">
    /// The object to compare with the current object.
    /// </param>
    /// <returns>
    /// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj) =>
        obj is PointF2 other
            && GetX() <= other.GetX() + .0000001 && GetX() >= other.GetX() - .0000001
            && GetY() <= other.GetY() + .0000001 && GetY() >= other.GetY() - .0000001;

    // Equals compares within a tolerance, so no hash of the exact coordinates can stay consistent
    // with it; every point therefore shares one hash code.
    public override int GetHashCode() => 0;

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString() =>
        string.Format("{{X={0},Y={1}}}", GetX(), GetY());

    /// <summary>
    /// Checks two values for equality.
    /// </summary>
    /// <param name="left">
    /// The first <see cref="PointF2"/>
    /// </param>
    /// <param name="right">
    /// The second <see cref="PointF2"/>
    /// </param>
    /// <returns>
    /// <see cref="bool"/>
    /// </returns>
    public static bool operator ==(PointF2 left, PointF2 right) => left.Equals(right);

    /// <summary>
    /// Checks 2 values for inequality.
    /// </summary>
    /// <param name="left">
    /// The first <see cref="PointF2"/>
    /// </param>
    /// <param name="right">
    /// The second <see cref="PointF2"/>
    /// </param>
    /// <returns>
    /// <see cref="bool"/>
    /// </returns>
    public static bool operator !=(PointF2 left, PointF2 right) => !left.Equals(right);
}
