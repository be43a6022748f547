/// <summary>
/// Abstract content base whose constructor calls yxc with the value 9.
/// </summary>
internal abstract class RangeBase : ContentBase
{
    public RangeBase()
    {
        yxc(9);
    }
}
