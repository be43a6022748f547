/*
 * Declares local, type-equivalent copies of Word object-model interfaces and event delegates, each
 * tied to Word's type library by GUID through TypeIdentifier and ComImport. Instances come from
 * Word as COM objects. Getters and methods are dispatched by DispId and marshaled as the
 * attributes state: BSTR for strings, and interface or IDispatch pointers for objects. Chart leads
 * to ChartData through a property. The delegates fix the signatures that Word application event
 * handlers must have, and ref parameters marked both In and Out carry a handler's change back to
 * Word.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport]
    [TypeIdentifier]
    [Guid("BFD3FC23-F763-4FF8-826E-1AFBF598A4E7")]
    [DefaultMember("Value")]
    public interface BuildingBlock
    {
        /// <summary>
        /// DispId 0 is the default value member and DefaultMember names it, so late-bound reads of
        /// the object itself return Value.
        /// </summary>
        [DispId(0)]
        string Value
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter takes the string In only, marshaled as a BSTR.
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
    [ComImport]
    [TypeIdentifier]
    [Guid("396F9073-F9FD-11D3-8EA0-0050049A1A01")]
    [DefaultMember("Item")]
    public interface CanvasShapes : IEnumerable
    {
        /// <summary>
        /// Enumeration uses DispId -4 with a marshaler that turns the COM enumerator into an
        /// IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }
    [ComImport]
    [TypeIdentifier]
    [Guid("0002094B-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    public interface Columns : IEnumerable
    {
        [DispId(2)]
        int Count
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
    [ComImport]
    [TypeIdentifier]
    [Guid("0002093D-0000-0000-C000-000000000046")]
    public interface Comment
    {
        /// <summary>
        /// The getter returns an interface pointer to the comment's range.
        /// </summary>
        [DispId(1003)]
        Range Range
        {
            [DispId(1003)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    [ComImport]
    [TypeIdentifier]
    [Guid("00020940-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    public interface Comments : IEnumerable
    {
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("6FFA84BB-A350-4442-BB53-A43653459A84")]
    public interface Chart
    {
        /// <summary>
        /// LCIDConversion(1) means the COM method takes a locale id after its first argument; the
        /// runtime inserts that id, so callers pass only Index. The result is a raw IDispatch typed
        /// as object, so callers use it late-bound or cast it.
        /// </summary>
        [DispId(68)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SeriesCollection([In][Optional][MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(1610743901)]
        ChartData ChartData
        {
            [DispId(1610743901)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("4A304B59-31FF-42DD-B436-7FC9C5DB7559")]
    public interface ChartData
    {
        [DispId(1610743809)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
    }

    /// <summary>
    /// Cancel is In and Out, so a handler that sets it to true has that value marshaled back to
    /// Word.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentBeforeCloseEventHandler")]
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler([In][MarshalAs(UnmanagedType.Interface)] Document Doc, [In][Out] ref bool Cancel);
    /// <summary>
    /// SaveAsUI is marked In only, unlike Cancel, so only Cancel is marshaled back after the
    /// handler runs.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentBeforeSaveEventHandler")]
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler([In][MarshalAs(UnmanagedType.Interface)] Document Doc, [In] ref bool SaveAsUI, [In][Out] ref bool Cancel);
    /// <summary>
    /// The handler takes no arguments, so it receives no document from the event.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentChangeEventHandler")]
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentOpenEventHandler")]
    public delegate void ApplicationEvents4_DocumentOpenEventHandler([In][MarshalAs(UnmanagedType.Interface)] Document Doc);
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_NewDocumentEventHandler")]
    public delegate void ApplicationEvents4_NewDocumentEventHandler([In][MarshalAs(UnmanagedType.Interface)] Document Doc);
    /// <summary>
    /// The handler receives the Selection as a COM interface.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_WindowSelectionChangeEventHandler")]
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler([In][MarshalAs(UnmanagedType.Interface)] Selection Sel);
}
