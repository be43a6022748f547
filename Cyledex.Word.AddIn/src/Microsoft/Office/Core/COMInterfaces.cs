/*
 * Declares local copies of Office core COM types: the custom XML parts collection, the ribbon
 * control, extensibility and UI interfaces, and two enums. TypeIdentifier, with a GUID or with a
 * scope and name, lets the runtime treat each copy as equivalent to the type of the same identity
 * in the full interop assembly, so only the members used need declaring. Calls are dispatched by
 * DispId and marshaled as the attributes state, so those numbers and wire types must match the COM
 * type library.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	/// <summary>
	/// Being ComImport, the interface has no managed implementation; its instances come from COM.
	/// </summary>
	[TypeIdentifier]
	[Guid("000CDB09-0000-0000-C000-000000000046")]
	[ComImport]
	[DefaultMember("Item")]
	public interface _CustomXMLParts : _IMsoDispObj, IEnumerable
	{
		/// <summary>
		/// If XML is omitted, the empty string is passed. SchemaCollection is marshaled as a
		/// VARIANT.
		/// </summary>
		[DispId(1610809347)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		CustomXMLPart Add(
			[In]
			[Optional]
			[MarshalAs(UnmanagedType.BStr)]
			[DefaultParameterValue("")]
			string XML,
			[In]
			[Optional]
			[MarshalAs(UnmanagedType.Struct)]
			object SchemaCollection);

		[DispId(1610809349)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		CustomXMLParts SelectByNamespace([In][MarshalAs(UnmanagedType.BStr)] string NamespaceURI);

		/// <summary>
		/// DispId -4 is the standard enumerator id. The custom marshaler adapts the COM enumerator
		/// to IEnumerator, so foreach can walk the parts.
		/// </summary>
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();
		
	}

	[TypeIdentifier, Guid("000C0395-0000-0000-C000-000000000046"), ComImport]
	public interface IRibbonControl
	{
		[DispId(1)]
		string Id
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[TypeIdentifier, Guid("000C0396-0000-0000-C000-000000000046"), ComImport]
	public interface IRibbonExtensibility
	{
		/// <summary>
		/// Office calls this with a ribbon id and takes the returned BSTR as the ribbon markup.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetCustomUI([In][MarshalAs(UnmanagedType.BStr)] string RibbonID);
	}

	[TypeIdentifier, Guid("000C03A7-0000-0000-C000-000000000046"), ComImport]
	public interface IRibbonUI
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Invalidate();
	}

	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPosition")]
	public enum MsoCTPDockPosition
	{
		msoCTPDockPositionLeft = 0,
		msoCTPDockPositionTop = 1,
		msoCTPDockPositionRight = 2,
		msoCTPDockPositionBottom = 3,
		msoCTPDockPositionFloating = 4
	}

	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoShapeType")]
	public enum MsoShapeType
	{
		/// <summary>
		/// No member has the value 0, so default(MsoShapeType) matches none of these names.
		/// </summary>
		msoShapeTypeMixed = -2,
		msoAutoShape = 1,
		msoCallout = 2,
		msoChart = 3,
		msoComment = 4,
		msoFreeform = 5,
		msoGroup = 6,
		msoEmbeddedOLEObject = 7,
		msoFormControl = 8,
		msoLine = 9,
		msoLinkedOLEObject = 10,
		msoLinkedPicture = 11,
		msoOLEControlObject = 12,
		msoPicture = 13,
		msoPlaceholder = 14,
		msoTextEffect = 15,
		msoMedia = 16,
		msoTextBox = 17,
		msoScriptAnchor = 18,
		msoTable = 19,
		msoCanvas = 20,
		msoDiagram = 21,
		msoInk = 22,
		msoInkComment = 23,
		msoSmartArt = 24,
		msoSlicer = 25,
		msoWebVideo = 26
	}
}
