/// <summary>
/// Holds a swap flag and a threshold. SwapFirstAndThird exchanges elements 0 and 2 of the array in
/// place only when swapping is enabled and the array has at least three entries, and otherwise does
/// nothing.
/// </summary>
internal sealed class SwapRule
{
    private readonly bool _isSwapEnabled;
    private readonly int _threshold;

    public SwapRule(bool isSwapEnabled, int threshold)
    {
        _isSwapEnabled = isSwapEnabled;
        _threshold = threshold;
    }

    public bool IsSwapEnabled()
    {
        return _isSwapEnabled;
    }

    public int GetThreshold()
    {
        return _threshold;
    }

    public void SwapFirstAndThird(GridPoint[] points)
    {
        if (!_isSwapEnabled || points == null || points.Length < 3)
            return;

        GridPoint first = points[0];
        points[0] = points[2];
        points[2] = first;
    }
}
