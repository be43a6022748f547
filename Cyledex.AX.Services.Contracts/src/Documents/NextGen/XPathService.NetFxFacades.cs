/*
 * Carries session-based XPath evaluation across an isolation boundary, using the same facade and
 * portal split. A caller first gets an XPathSessionHandle from CreateSession, passes that handle
 * to Evaluate, TryEvaluate, Validate and GetDataSectionSchema, and ends with DisposeSession.
 * Neither class here tracks or checks the handle, so the caller and the service are left to keep
 * that order. Each facade call runs through the IsolatedCallGate against the portal, and the
 * portal invokes the wrapped IXPathService and rewraps the exceptions its filter selects.
 */
namespace Cyledex.AX.Services.Contracts.Documents.NextGen
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    using Cyledex.AX.Services.Contracts.Documents.NextGen;

    using Cyledex.IsolatedServices;
    using Cyledex.IsolatedServices.Buffers;
    using Cyledex.IsolatedServices.Client;
    using Cyledex.IsolatedServices.CrossAppDomainDelegates;
    using Cyledex.IsolatedServices.Service;

    [ServiceFacade(typeof(IXPathService), typeof(XPathServicePortal))]
    [DebuggerStepThrough]
    internal sealed class XPathServiceFacade : IXPathService
    {
        readonly XPathServicePortal _portal;
        readonly IsolatedCallGate callGate;

        XPathServiceFacade(XPathServicePortal portal, IsolatedCallGate callGate)
        {
            this._portal = portal;
            this.callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static XPathServiceFacade Create(Object portal, IsolatedCallGate callGate)
        {
            return new XPathServiceFacade((XPathServicePortal)portal, callGate);
        }

        /// <summary>
        /// The XML, culture code and label callback are captured and forwarded as they are; the
        /// returned handle is the only link to the session for later calls.
        /// </summary>
        public XPathSessionHandle CreateSession(string ddspXml, string cultureCode, XPathLabelCallback labelCallback)
        {
            
            {
                return this.callGate.Invoke<XPathSessionHandle>(()=>
                    _portal.CreateSession(ddspXml, cultureCode, labelCallback)
                );
            }
            
            

        }
        

    
        /// <summary>
        /// Evaluate returns the result string directly, so any failure reaches the caller as an
        /// exception, wrapped or not depending on the portal's filter.
        /// </summary>
        public string Evaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression)
        {
            
            {
                return this.callGate.Invoke<System.String>(()=>
                    _portal.Evaluate(session, dataSectionName, xPathExpression)
                );
            }
            
            

        }
        

    
        public bool TryEvaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression, out string result, out string errMsg)
        {
            
            {
                // A lambda cannot capture out parameters. The portal's out values are therefore
                // written into these locals inside the lambda and copied to result and errMsg
                // afterwards. Both locals start as null.
                string resultCopy = default;
                string errMsgCopy = default;
                
                var evaluated = this.callGate.Invoke<System.Boolean>(()=>
                    _portal.TryEvaluate(session, dataSectionName, xPathExpression, out resultCopy, out errMsgCopy)
                );
                
                // These copies run only if Invoke returns; if it throws, the exception leaves the
                // method before result and errMsg are set.
                result = resultCopy;
                errMsg = errMsgCopy;
                
                // TryEvaluate can still throw: the boolean covers only what the service returns,
                // and any exception from the service or the gate propagates from here.
                return evaluated;
                
            }
            
            

        }
        

    
        public bool Validate(XPathSessionHandle session)
        {
            
            {
                return this.callGate.Invoke<System.Boolean>(()=>
                    _portal.Validate(session)
                );
            }
            
            

        }
        

    
        public string GetDataSectionSchema(XPathSessionHandle session, string dataSectionName)
        {
            
            {
                return this.callGate.Invoke<System.String>(()=>
                    _portal.GetDataSectionSchema(session, dataSectionName)
                );
            }
            
            

        }
        

    
        public void DisposeSession(XPathSessionHandle session)
        {
            
            
                
                // Like the other calls, this is forwarded without checks, so the service alone
                // decides what happens with an unknown or already disposed handle.
                this.callGate.Invoke(() => _portal.DisposeSession(session));
                
                

        }
        
    }
    
    
    /// <summary>
    /// Receives the calls that the facade relays and holds the real IXPathService, which the facade
    /// never touches directly.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class XPathServicePortal : InfiniteMarshalByRefObject
    {
        readonly IXPathService _service;
        readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public XPathServicePortal(IXPathService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            this._service = service;
            this._exceptionPassThroughFilter = exceptionPassThroughFilter;

        }
        
    
        [ExcludeFromCodeCoverage]
        public XPathSessionHandle CreateSession(string ddspXml, string cultureCode, XPathLabelCallback labelCallback)
        {
            try 
            {
                return this._service.CreateSession(ddspXml, cultureCode, labelCallback);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "CreateSession", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public string Evaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression)
        {
            try 
            {
                return this._service.Evaluate(session, dataSectionName, xPathExpression);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "Evaluate", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public bool TryEvaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression, out string result, out string errMsg)
        {
            try 
            {
                // Here the out parameters are passed straight through, because no lambda is
                // involved on this side.
                return this._service.TryEvaluate(session, dataSectionName, xPathExpression, out result, out errMsg);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "TryEvaluate", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public bool Validate(XPathSessionHandle session)
        {
            try 
            {
                return this._service.Validate(session);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "Validate", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public string GetDataSectionSchema(XPathSessionHandle session, string dataSectionName)
        {
            try 
            {
                return this._service.GetDataSectionSchema(session, dataSectionName);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IXPathService", "GetDataSectionSchema", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public void DisposeSession(XPathSessionHandle session)
        {
            try 
            {
                this._service.DisposeSession(session);
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                // Every method of this portal tags its wrapped exception with IXPathService and
                // its own method name.
                throw new IsolatedServiceInvocationException("IXPathService", "DisposeSession", exc);
            }
        }
        
    }
}
