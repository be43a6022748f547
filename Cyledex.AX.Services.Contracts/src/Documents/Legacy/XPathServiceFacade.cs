/*
 * Implements IXPathService by forwarding session calls to an XPathServicePortal through an
 * IsolatedCallGate. CreateSession returns an XPathSessionHandle, which the caller passes to
 * Evaluate, TryEvaluate, Validate and GetDataSectionSchema and finally to DisposeSession. The
 * facade keeps no session state of its own and only passes the handle along.
 */
#pragma warning disable CS1591

#nullable enable

using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy
{
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IXPathService), typeof(XPathServicePortal), false)]
    internal sealed class XPathServiceFacade : IXPathService
    {
        private readonly XPathServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private XPathServiceFacade(XPathServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static XPathServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            return new XPathServiceFacade((XPathServicePortal) portal, callGate);
        }

        public XPathSessionHandle CreateSession(string ddspXml, string? cultureCode, XPathLabelCallback? labelCallback)
        {
            // cultureCode and labelCallback are optional and are forwarded as null when absent.
            return _callGate.Invoke(() =>
            {
                return _portal.CreateSession(ddspXml, cultureCode, labelCallback);
            });
        }

        public string? Evaluate(XPathSessionHandle session, string? dataSectionName, string xPathExpression)
        {
            return _callGate.Invoke(() =>
            {
                return _portal.Evaluate(session, dataSectionName, xPathExpression);
            });
        }

        public bool TryEvaluate(XPathSessionHandle session, string? dataSectionName, string xPathExpression, out string? result, out string? errMsg)
        {
            // Lambdas cannot capture out parameters, so the portal writes into these locals inside
            // the gate call. They are copied to result and errMsg afterwards.
            string? resultCopy = null;
            string? errMsgCopy = null;
            var evaluated = _callGate.Invoke(() =>
            {
                return _portal.TryEvaluate(session, dataSectionName, xPathExpression, out resultCopy, out errMsgCopy);
            });
            // Reached only if Invoke returns. If the gate or the portal throws, the method exits
            // with that exception and never assigns the out values.
            result = resultCopy;
            errMsg = errMsgCopy;
            return evaluated;
        }

        public bool Validate(XPathSessionHandle session)
        {
            // The boolean comes straight from the portal; false is returned as an answer, not
            // raised as an error.
            return _callGate.Invoke(() =>
            {
                return _portal.Validate(session);
            });
        }

        public string? GetDataSectionSchema(XPathSessionHandle session, string? dataSectionName)
        {
            return _callGate.Invoke(() =>
            {
                return _portal.GetDataSectionSchema(session, dataSectionName);
            });
        }

        public void DisposeSession(XPathSessionHandle session)
        {
            // Disposal goes through the gate like every other call. The handle is passed on, and
            // nothing is cleared on this side.
            _callGate.Invoke(() =>
            {
                _portal.DisposeSession(session);
            });
        }
    }
}
