/*
 * Holds the real IFontService and forwards its four calls. Exceptions chosen by the
 * ExceptionPassThroughFilter are rethrown as IsolatedServiceInvocationException tagged with
 * IFontService and the method name.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.Fonts
{
    [DebuggerStepThrough]
    internal sealed class FontServicePortal : InfiniteMarshalByRefObject
    {
        private readonly IFontService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public FontServicePortal(IFontService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public void ReloadFonts()
        {
            // Because the check is a when clause, exceptions it does not select keep their
            // original type and stack. Selected ones are wrapped, with the original kept as inner
            // exception.
            try
            {
                _service.ReloadFonts();
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IFontService", "ReloadFonts", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public string GetLoadedFontsReport()
        {
            try
            {
                // The report string is returned exactly as the service produced it, with no
                // trimming or checks.
                return _service.GetLoadedFontsReport();
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IFontService", "GetLoadedFontsReport", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool IsValidFont(BinaryPayload font)
        {
            try
            {
                // A false result is a normal answer and passes through. Only thrown exceptions
                // reach the filter.
                return _service.IsValidFont(font);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IFontService", "IsValidFont", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public long GetFontsLoadElapsedTime()
        {
            try
            {
                // Wrapped failures name GetFontsLoadElapsedTime through the literal in the catch
                // block, which must change if the method is renamed.
                return _service.GetFontsLoadElapsedTime();
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IFontService", "GetFontsLoadElapsedTime", x);
            }
        }
    }
}
