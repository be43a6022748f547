/*
 * Deserializes query markup. During initialization it registers a DtsTypeManagerProvider as the
 * context's ITypeManagerProvider, so lookups resolve to the root query's type manager. It also
 * maps the default XML namespace, with an empty alias, to CLR namespace entries built from the
 * listed types. Each entry is made from one type, covering Dml itself, queries, data, markup
 * extensions, programming nodes and commands.
 */
using Cyledex.Dml;
using Cyledex.ReportingServices.Data;
using Cyledex.ReportingServices.Data.DmlExtensions;
using Cyledex.ReportingServices.Programming;
using Cyledex.ReportingServices.Programming.Commands;

namespace Cyledex.ReportingServices.Queries
{
    public class QueryDeserializer : DmlDeserializer
    {
        public const string DEFAULT_XML_NAMESPACE = "http://www.cyledex.com/queries";

        protected override void OnInitialize()
        {
            // Base initialization runs first, before this class adds its own context service and
            // namespace alias.
            base.OnInitialize();
            var typeManagerProvider = new DtsTypeManagerProvider(this);
            AddContextService(typeof(Cyledex.CyledexTypeSystem.ITypeManagerProvider), typeManagerProvider);

            NamespaceDeclarationManager.AddAliasDeclaration(DEFAULT_XML_NAMESPACE, "", GetClrNamespaceAssemblyEntries());
        }

        public static ClrNamespaceAssembly[] GetClrNamespaceAssemblyEntries()
        {
            // Builds a new array on each call, so callers may change it without affecting later
            // calls.
            return  new ClrNamespaceAssembly[] {
                new ClrNamespaceAssembly(typeof(NamespaceDeclarationManager)),
                new ClrNamespaceAssembly(typeof(Query)),
                new ClrNamespaceAssembly(typeof(Cyledex.ReportingServices.Data.Variable)),
                new ClrNamespaceAssembly(typeof(Cyledex.ReportingServices.Data.DmlExtensions.DtsTypeExtension)),
                new ClrNamespaceAssembly(typeof(Cyledex.ReportingServices.Programming.ExecutionNode)),
                new ClrNamespaceAssembly(typeof(Cyledex.ReportingServices.Programming.Commands.Command))
            };
        }
    }
}
