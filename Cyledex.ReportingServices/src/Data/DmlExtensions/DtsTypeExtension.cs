/*
 * Resolves a DTS type name written in markup to the type object held by the nearest enclosing
 * IDtsScope. ProvideValue gets the target object from the service provider and climbs from it to
 * the first ancestor, or the object itself, that implements IDtsScope. It then looks the name up
 * in that scope's type manager. Each missing link (a target that isn't a ManagedObject, no scope,
 * an unknown name) throws instead of returning null.
 */
using System;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.ReportingServices.Data.DmlExtensions
{
    internal class DtsTypeExtension : MarkupExtension
    {
        /// <summary>
        /// Type holds the full DTS type name; it is only looked up when ProvideValue runs.
        /// </summary>
        public DtsTypeExtension(string type)
        {
            this.Type = type;
        }

        public string Type { get; private set; }

        protected override object ProvideValue(IServiceProvider serviceProvider)
        {
            var targetProvider = (ITargetProvider)serviceProvider.GetService(typeof(ITargetProvider));
            // The as cast gives null for a target that isn't managed. The check below turns that
            // into an exception naming the target's CLR type, or no type at all when the target
            // itself is null.
            var targetObject = targetProvider.TargetObject as ManagedObject;

            if (targetObject == null)
            {
                throw new Exception(string.Format(
                    "Object of type '{0}' must be a managed object in order to apply the 'DtsType' markup extension to its properties.",
                    targetProvider.TargetObject == null ? null : targetProvider.TargetObject.GetType()));
            }

            // Searches from the target itself upward, so a property on a nested object resolves
            // against the scope that contains it, such as a Query.
            var dtsDoc = targetObject.GetAncestorOrSelf<IDtsScope>();
            if (dtsDoc == null)
            {
                throw new Exception(string.Format("Could not find the '{0}' object in the object tree.",
                    typeof (IDtsScope)));
            }

            // Lookup is by full name, and a null result is reported as a missing type instead of
            // being returned.
            var dtsType = dtsDoc.DtsTypeManager.GetTypeByFullName(Type);
            if (dtsType == null)
            {
                throw new Exception(string.Format("DtsType markup extension error: The referenced DTS type '{0}' does not exist.",
                    Type));
            }

            return dtsType;
        }

        protected override bool DeferExecution()
        {
            return true;
        }
    }
}
