/// <summary>
/// Specifies a page transformation, which is the overall transformation for
/// all available world space to page space transforms. It is applied after the
/// world transform. This is typically used to transform units in world space
/// into a physical measurement, such as pixels or millimeters.
/// </summary>
internal sealed class SetPageTransformRecord : RecordBase
{
	private float _scale;
	public SetPageTransformRecord(ref xh header, float scale) : base(ref header)
	{
		// The scale is stored as given, and zero or negative values are not rejected.
		SetScale(scale);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override lv.RecordType GetRecordType()
	{
		return lv.RecordType.EmfPlusSetPageTransform;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override uint GetRecordDataSize()
	{
		return 16;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override uint GetRecordDataSizeFlags()
	{
		return 4;
	}

	/// <summary>
	/// Gets the flags associated with this metafile record.
	/// </summary>
	public lv.mo GetFlags()
	{
		// Only the low 8 bits of cnx are kept as flags.
		return (lv.mo)(byte)cnx();
	}

	/// <summary>
	/// Gets the transform scale factor of the transform parameters associated with this metafile record.
	/// </summary>
	public float GetScale()
	{
		return _scale;
	}

	internal void SetScale(float scale)
	{
		_scale = scale;
	}

	public override string ToString()
	{
		return string.Format(@"PageScale: {0}.", GetScale());
	}
}
