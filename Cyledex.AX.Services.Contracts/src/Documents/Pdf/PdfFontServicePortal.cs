/*
 * Forwards font reloading to the IPdfFontService held by this portal, which derives from
 * InfiniteMarshalByRefObject. When ExceptionPassThroughFilter.ShouldWrap accepts an exception
 * thrown by ReloadFonts, it is rethrown as IsolatedServiceInvocationException carrying the
 * interface name, the method name and the original exception.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

#pragma warning disable 1591

[DebuggerStepThrough]
internal sealed class PdfFontServicePortal : InfiniteMarshalByRefObject
{
        private readonly IPdfFontService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public PdfFontServicePortal(IPdfFontService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public void ReloadFonts()
        {
            try
            {
                _service.ReloadFonts();
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // Exceptions the filter rejects are never caught, because the when clause is false
                // for them, so they propagate unchanged.
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfFontService), "ReloadFonts", ex);
            }
        }
}
