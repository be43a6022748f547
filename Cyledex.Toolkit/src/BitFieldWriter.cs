/// <summary>
/// Pipeline stage that stores two values narrowed to short and hands both to the render context on
/// every Process call, ignoring the index array.
/// </summary>
internal sealed class BitFieldWriter : Stage
{
	private readonly short _comKey;

	private readonly short _conKey;

	public BitFieldWriter(Stage c, int comKey, int conKey)
		: base(c)
	{
		_comKey = (short)comKey;
		_conKey = (short)conKey;
	}

	public override void Process(RenderContext x, byte[] indexes)
	{
		x.myq(_comKey, _conKey);
	}

	public override string ToString()
	{
		// E.g. comKey 5, conKey 3: 5 & 7 = 5, then setting bit 3 gives 13.
		int num = _comKey & (1 << (int)_conKey) - 1;
		num |= 1 << (int)_conKey;
		return ResourceStrings2.DecodeString(1197405566) + amc.qre(num | (1 << (int)_conKey)).Substring(1) + ResourceStrings2.DecodeString(1197405519);
	}
}
