/// <summary>
/// Mixes integers into one hash: two-value Combine multiplies the first by 33 via shift-and-add and
/// XORs the second, larger overloads nest it, and constructors only store a starting value.
/// </summary>
internal sealed class HashCombiner
{
    private long hash;
    internal HashCombiner()
    {
        hash = 5381L;
    }
    internal HashCombiner(long seed)
    {
        hash = seed;
    }
    internal static int Combine(int first, int second)
    {
        // Addition binds before XOR, so Combine(1, 2) is 33 ^ 2 = 35.
        return (first << 5) + first ^ second;
    }
    internal static int Combine(int first, int second, int third)
    {
        return Combine(Combine(first, second), third);
    }
    internal static int Combine(int first, int second, int third, int fourth)
    {
        return Combine(Combine(first, second), Combine(third, fourth));
    }
    internal static int Combine(int first, int second, int third, int fourth, int fifth)
    {
        return Combine(Combine(first, second, third, fourth), fifth);
    }
}
