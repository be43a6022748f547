/*
 * Exposes IFontService through a facade and portal pair, so that font operations run behind an
 * isolation boundary: reloading fonts, reporting which fonts are loaded, checking a font payload
 * and reading how long loading took. Each facade method wraps the matching portal call in a lambda
 * and passes it to the shared IsolatedCallGate. Each portal method calls the wrapped service
 * directly. The two classes share no state beyond the portal reference the facade keeps.
 */
namespace Cyledex.AX.Services.Contracts.Documents.NextGen.Fonts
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

    [ServiceFacade(typeof(IFontService), typeof(FontServicePortal))]
    [DebuggerStepThrough]
    internal sealed class FontServiceFacade : IFontService
    {
        readonly FontServicePortal _portal;
        /// <summary>
        /// Every facade method goes through this gate; none of them calls the portal directly.
        /// </summary>
        readonly IsolatedCallGate callGate;

        /// <summary>
        /// The constructor is private, so instances come only from Create.
        /// </summary>
        FontServiceFacade(FontServicePortal portal, IsolatedCallGate callGate)
        {
            this._portal = portal;
            this.callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static FontServiceFacade Create(Object portal, IsolatedCallGate callGate)
        {
            return new FontServiceFacade((FontServicePortal)portal, callGate);
        }
    
    
        public void ReloadFonts()
        {
            
            
                
                // With no return value, this call uses the non-generic Invoke overload of the
                // gate.
                this.callGate.Invoke(()=>  _portal.ReloadFonts());
                
                

        }
        

    
        public string GetLoadedFontsReport()
        {
            
            {
                return this.callGate.Invoke<System.String>(()=>  _portal.GetLoadedFontsReport());
            }
            
            

        }
        

    
        public bool IsValidFont(Cyledex.IsolatedServices.Buffers.BinaryPayload font)
        {
            
            {
                // The payload object is captured by the lambda and handed to the portal as is; the
                // facade neither checks nor copies it.
                return this.callGate.Invoke<System.Boolean>(()=>  _portal.IsValidFont(
                    font
                ));
            }
            
            

        }
        

    
        public long GetFontsLoadElapsedTime()
        {
            
            {
                // The elapsed value is returned unchanged as a 64-bit number, in whatever unit the
                // service uses.
                return this.callGate.Invoke<System.Int64>(()=>  _portal.GetFontsLoadElapsedTime());
            }
            
            

        }
        
    }
    
    
    /// <summary>
    /// Holds the actual IFontService implementation and is the object that the facade's Create
    /// receives.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class FontServicePortal : InfiniteMarshalByRefObject
    {
        readonly IFontService _service;
        /// <summary>
        /// Decides for each exception whether it is rewrapped; exceptions it rejects propagate with
        /// their original type and stack.
        /// </summary>
        readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public FontServicePortal(IFontService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            this._service = service;
            this._exceptionPassThroughFilter = exceptionPassThroughFilter;

        }
        
    
        [ExcludeFromCodeCoverage]
        public void ReloadFonts()
        {
            try 
            {
                this._service.ReloadFonts();
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                // Each portal method repeats this pattern and passes the interface and method
                // names as strings, so a caller can tell which call failed.
                throw new IsolatedServiceInvocationException("IFontService", "ReloadFonts", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public String GetLoadedFontsReport()
        {
            try 
            {
                return this._service.GetLoadedFontsReport();
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IFontService", "GetLoadedFontsReport", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public Boolean IsValidFont(Cyledex.IsolatedServices.Buffers.BinaryPayload font)
        {
            try 
            {
                return this._service.IsValidFont(
                    font
                );
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IFontService", "IsValidFont", exc);
            }
        }
        

    
        [ExcludeFromCodeCoverage]
        public Int64 GetFontsLoadElapsedTime()
        {
            try 
            {
                return this._service.GetFontsLoadElapsedTime();
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                throw new IsolatedServiceInvocationException("IFontService", "GetFontsLoadElapsedTime", exc);
            }
        }
        
    }
}
