/*
 * Builds a DtsToClrConverter from the type manager that the service provider supplies, and reports
 * that this value should be deferred.
 */
using System;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.ReportingServices.Data.DmlExtensions
{
    public class DtsToClrExtension : MarkupExtension
    {
        public DtsToClrExtension()
        {
        }

        protected override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The provider must offer an ITypeManagerProvider; if it returns null, the cast keeps
            // null and the next line throws.
            var typeManagerProvider = (ITypeManagerProvider)serviceProvider.GetService(typeof(ITypeManagerProvider));
            return new DtsToClrConverter(typeManagerProvider.GetTypeManager());
        }

        protected override bool DeferExecution()
        {
            return true;
        }
    }
}
