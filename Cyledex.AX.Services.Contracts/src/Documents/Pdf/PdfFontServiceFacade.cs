/*
 * Implements IPdfFontService by running each call through an IsolatedCallGate against a
 * PdfFontServicePortal; the constructor is private, so instances come only from Create.
 */
#pragma warning disable CA1416

using System.Reflection;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;


namespace Cyledex.AX.Services.Contracts.Documents.Pdf
{
	[System.Diagnostics.DebuggerStepThrough]
	[ServiceFacade(typeof(IPdfFontService), typeof(PdfFontServicePortal))]
	internal sealed class PdfFontServiceFacade : IPdfFontService
	{
		private readonly PdfFontServicePortal _portal;
		private readonly IsolatedCallGate _callGate;


		private PdfFontServiceFacade(PdfFontServicePortal portal, IsolatedCallGate callGate) 
		{
			_portal = portal;
			_callGate = callGate;
		}


		[Obfuscation(Exclude = true, ApplyToMembers = false)]
		public static PdfFontServiceFacade Create(object portal, IsolatedCallGate callGate)
		{
			// The portal arrives typed as object, so any value that is not a PdfFontServicePortal
			// fails here with InvalidCastException.
			return new PdfFontServiceFacade((PdfFontServicePortal)portal, callGate);
		}

		public void ReloadFonts()
		{
			_callGate.Invoke(() => _portal.ReloadFonts());
		}
	}
}
