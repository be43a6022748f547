/*
 * Implements IFontService by sending each call through an IsolatedCallGate to a FontServicePortal
 * and returning its value unchanged. None of the font methods takes a consumer, so there is no
 * disconnect step.
 */
#pragma warning disable CS1591

#nullable enable

using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.Fonts
{
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IFontService), typeof(FontServicePortal), false)]
    internal sealed class FontServiceFacade : IFontService
    {
        private readonly FontServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private FontServiceFacade(FontServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static FontServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // The cast throws InvalidCastException for any object that is not a FontServicePortal.
            // A null portal passes the cast and fails on the first call.
            return new FontServiceFacade((FontServicePortal) portal, callGate);
        }

        public void ReloadFonts()
        {
            _callGate.Invoke(() =>
            {
                _portal.ReloadFonts();
            });
        }

        public string GetLoadedFontsReport()
        {
            return _callGate.Invoke(() =>
            {
                return _portal.GetLoadedFontsReport();
            });
        }

        public bool IsValidFont(BinaryPayload font)
        {
            // The font payload is forwarded as is, and the boolean verdict comes from the portal.
            return _callGate.Invoke(() =>
            {
                return _portal.IsValidFont(font);
            });
        }

        public long GetFontsLoadElapsedTime()
        {
            // The long is returned as the portal gives it; no unit conversion happens here.
            return _callGate.Invoke(() =>
            {
                return _portal.GetFontsLoadElapsedTime();
            });
        }
    }
}
