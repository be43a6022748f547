/// <summary>
/// Fixed-length sbyte array that SetBit fills with 1 for black and 0 otherwise. AppendBits writes
/// from an internal cursor starting at 0, and ScaleBy repeats each entry factor times, e.g. [1,0]
/// with factor 3 gives [1,1,1,0,0,0].
/// </summary>
internal sealed class SignedBitBuffer
{
	private readonly sbyte[] bits;
	private int source;

	/// <param name="length">number of entries in the buffer</param>
	internal SignedBitBuffer(int length)
	{
		this.bits = new sbyte[length];
		this.source = 0;
	}

	internal sbyte this[int index]
	{
		get
		{
			return this.bits[index];
		}
		set
		{
			this.bits[index] = value;
		}
	}

	internal void SetBit(int index, bool black)
	{
		this.bits[index] = (sbyte)(black ? 1 : 0);
	}

	internal void AppendBits(bool black, int numbits)
	{
		for (int i = 0; i < numbits; i++)
		{
			SetBit(source++, black);
		}
	}

	internal sbyte[] ScaleBy(int factor)
	{
		sbyte[] result = new sbyte[this.bits.Length * factor];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = this.bits[i / factor];
		}
		return result;
	}
}
