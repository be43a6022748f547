/*
 * Holds the real IXPathService and forwards each session call with its arguments unchanged. Each
 * method rethrows exceptions that the ExceptionPassThroughFilter selects as
 * IsolatedServiceInvocationException naming IXPathService and the method. Unselected exceptions
 * pass through with their own type.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    internal sealed class XPathServicePortal : InfiniteMarshalByRefObject
    {
        private readonly IXPathService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public XPathServicePortal(IXPathService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public XPathSessionHandle CreateSession(string ddspXml, string? cultureCode, XPathLabelCallback? labelCallback)
        {
            try
            {
                // The handle returned here comes from the service and is the value callers pass to
                // every later method of this portal.
                return _service.CreateSession(ddspXml, cultureCode, labelCallback);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "CreateSession", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public string? Evaluate(XPathSessionHandle session, string? dataSectionName, string xPathExpression)
        {
            try
            {
                // A null dataSectionName is forwarded as null, and a null result is returned
                // unchanged.
                return _service.Evaluate(session, dataSectionName, xPathExpression);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "Evaluate", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool TryEvaluate(XPathSessionHandle session, string? dataSectionName, string xPathExpression, out string? result, out string? errMsg)
        {
            try
            {
                // The out parameters are passed straight through to the service. If it throws, the
                // method leaves by exception and no out values reach the caller.
                return _service.TryEvaluate(session, dataSectionName, xPathExpression, out result, out errMsg);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "TryEvaluate", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool Validate(XPathSessionHandle session)
        {
            try
            {
                // A false result is returned as an answer and is not converted to an exception.
                return _service.Validate(session);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "Validate", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public string? GetDataSectionSchema(XPathSessionHandle session, string? dataSectionName)
        {
            try
            {
                // A null dataSectionName and a null schema both pass through unchanged.
                return _service.GetDataSectionSchema(session, dataSectionName);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "GetDataSectionSchema", x);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DisposeSession(XPathSessionHandle session)
        {
            try
            {
                // Failures during disposal follow the same rule as other calls: selected ones are
                // wrapped, and the rest reach the caller unchanged.
                _service.DisposeSession(session);
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "DisposeSession", x);
            }
        }
    }
}
