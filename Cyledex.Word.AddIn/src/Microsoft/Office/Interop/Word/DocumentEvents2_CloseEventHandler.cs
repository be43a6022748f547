namespace Microsoft.Office.Interop.Word
{
	/// <summary>Delegate for event handler prototype.</summary>
	[System.Runtime.InteropServices.TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.DocumentEvents2_CloseEventHandler")]
    public delegate void DocumentEvents2_CloseEventHandler();
}
