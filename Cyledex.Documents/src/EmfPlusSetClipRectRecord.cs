using System.Linq;

sealed class EmfPlusSetClipRectRecord : RecordBase
{
	private awu.axc m_rect;

	/// <summary>
	/// The rectangle is stored as given, while the combine mode is not stored and is read from the
	/// flags each time.
	/// </summary>
	public EmfPlusSetClipRectRecord(ref xh record, awu.axc rect)
		: base(ref record)
	{
		SetClipRect(rect);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override lv.RecordType __nfa7fb99066136842157da787()
	{
		return lv.RecordType.EmfPlusSetClipRect;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override uint __nce6c1b7c95796ba6d4b802d0()
	{
		return 16 + 12;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override uint __n2ae9d1e1226a911040d8f505()
	{
		return 16;
	}
	/// <summary>
	/// Returns the Combine Mode (CMB)	
	/// </summary>
	/// <returns></returns>
	public lv.mk GetObjectType()
	{
		return ExtractObjectType(cnx());
	}

	/// <summary>
	/// Returns the rectangle in the record
	/// </summary>
	/// <returns></returns>
	public awu.axc GetClipRect()
	{
		return m_rect;
	}

	void SetClipRect(awu.axc rect)
	{
		m_rect = rect;
	}

	/// <summary>
	/// Returns the combine mode from the specified FLAGS property
	/// </summary>
	/// <param name="flags"></param>
	/// <returns></returns>
	internal static lv.mk ExtractObjectType(ushort flags)
	{
		// The combine mode sits in bits 8 to 11 of the flags, e.g. 0x0300 gives 3.
		return (lv.mk)((flags >> 8) & 15);
	}

	public override string ToString()
	{
		// Only the rectangle is printed; the combine mode is left out.
		return string.Format("{0}", GetClipRect());
	}
}
