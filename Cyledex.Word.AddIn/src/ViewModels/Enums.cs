/*
 * Enumerations that classify view-model nodes for the Dts, Dxs and NetType trees, and label
 * sources. Each one numbers its members from 0 without gaps, so its default value is its first
 * member.
 */
namespace Cyledex.Word.AddIn.ViewModels
{
	internal enum AxLabelSourceViewModelType
	{
		UseLabelCode = 0,
		LabelSection = 1,
		DataSection = 2
	}

	public enum DtsTypeMemberViewModelKind
	{
		BindingSourceNode = 0,
		List = 1,
		Group = 2,
		Object = 3,
		SimpleTextValue = 4,
		SimpleNumberValue = 5,
		SimpleDateTimeValue = 6,
		SimpleBooleanValue = 7,
		SimpleBinaryValue = 8
	}

	/// <summary>
	/// Text to Binary have the numbers 2 to 6, the same as the same-named members of
	/// NetTypeViewModelSimpleType.
	/// </summary>
	public enum DxsObjectContentType
	{
		None = 0,
		Complex = 1,
		Text = 2,
		Number = 3,
		DateTime = 4,
		Boolean = 5,
		Binary = 6,
		/// <summary>
		/// The three Ax kinds follow Binary as 7, 8 and 9.
		/// </summary>
		AxEnum = 7,
		AxDimension = 8,
		AxArrayEdt = 9
	}

	public enum DxsObjectViewModelKind
	{
		/// <summary>
		/// DxsType gives Value the number 0, so the two enums give different numbers to the same
		/// names.
		/// </summary>
		Element = 0,
		Attribute = 1,
		Value = 2
	}

	internal enum NetTypeMemberViewModelKind
	{
		Property = 0,
		Field = 1
	}

	internal enum NetTypeViewModelKind
	{
		Class = 0,
		Structure = 1,
		Interface = 2,
		Enum = 3
	}

	internal enum NetTypeViewModelSimpleKind
	{
		SingleObject = 0,
		Value = 1,
		Binary = 2,
		Group = 3,
		Collection = 4,
		CollectionItem = 5
	}

	internal enum NetTypeViewModelSimpleType
	{
		SingleObject = 0,
		Collection = 1,
		Text = 2,
		Number = 3,
		DateTime = 4,
		Boolean = 5,
		Binary = 6
	}
}
