/// <summary>
/// Operand node that passes a value and a bit count to the emitter and prints the value's low bits.
/// </summary>
internal sealed class BitRangeNode : OperandNode
{
    private readonly short _angleFactor;
    private readonly short _depthBits;
    public BitRangeNode(OperandNode parent, int angleFactor, int depthBits) : base(parent)
    {
        _angleFactor = (short)angleFactor;
        _depthBits = (short)depthBits;
    }
    public override void Execute(CodeEmitter stream, byte[] data)
    {
        stream.mnq(_angleFactor, _depthBits);
    }
    public override string ToString()
    {
        // Masks to the low depthBits bits; the added top bit, dropped by Substring(1), keeps
        // leading zeros, so 5 with 4 bits prints 0101.
        int v = (_angleFactor & ((1 << _depthBits) - 1));
        v = v|(1 << _depthBits);
        return ResourceStrings.hwa(1626226564) + ArrayHelpers.ToBinaryString(v|(1 << _depthBits)).Substring(1) + ResourceStrings.hwa(1626226579);
    }
}
