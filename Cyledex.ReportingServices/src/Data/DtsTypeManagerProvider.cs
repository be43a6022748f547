/*
 * Supplies the TypeManager of the document being deserialized. It asks the deserializer for its
 * root-object service and returns the root's DtsTypeManager; if the root does not implement
 * IDtsScope, it throws.
 */
using System;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.ReportingServices.Data
{
    internal class DtsTypeManagerProvider : ITypeManagerProvider
    {
        private DmlDeserializer _deserializer;

        public DtsTypeManagerProvider(DmlDeserializer deserializer)
        {
            this._deserializer = deserializer;
        }

        public TypeManager GetTypeManager()
        {
            // The root is fetched again on every call rather than cached, so the result reflects
            // whatever root the deserializer holds at that moment.
            var dmlServiceProvider = _deserializer.GetGlobalContextService<IRootObjectProvider>();

            var dtsDoc = dmlServiceProvider.RootObject as IDtsScope;
            if (dtsDoc == null)
            {
                throw new Exception(
                                    string.Format("Could not find the '{0}' object in the object tree.",
                                                  typeof(IDtsScope)));
            }

            return dtsDoc.DtsTypeManager;
        }
    }
}
