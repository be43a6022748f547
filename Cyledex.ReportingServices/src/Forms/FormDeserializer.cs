/*
 * Configures DML deserialization of forms by extending the base setup with two registrations. On
 * initialization it adds a DtsTypeManagerProvider, built around this deserializer, as the
 * ITypeManagerProvider context service. It then declares the forms XML namespace against the
 * namespaces of seven listed types, so element names in form XML can resolve to types from those
 * namespaces.
 */
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem;
using Cyledex.ReportingServices.Data;
using Cyledex.ReportingServices.Forms;
using Cyledex.ReportingServices.Data.DmlExtensions;
using Cyledex.ReportingServices.Programming;
using Cyledex.ReportingServices.Queries;
using Cyledex.ReportingServices.Programming.Commands;

namespace Cyledex.ReportingServices.Forms
{
	public class FormDeserializer: DmlDeserializer
	{
		public const string DEFAULT_XML_NAMESPACE = "http://www.cyledex.com/forms";

		protected override void OnInitialize()
		{
			// Base setup runs first, so the service and the namespace declaration are added on top
			// of whatever it prepares.
			base.OnInitialize();
			AddContextService(typeof (ITypeManagerProvider), new DtsTypeManagerProvider(this));
			// Each entry below is built from a single type, so adding a type to the array makes
			// its namespace reachable from form XML.
			NamespaceDeclarationManager.AddAliasDeclaration(DEFAULT_XML_NAMESPACE, "", GetClrNamespaceAssemblyEntries());
		}

		public static ClrNamespaceAssembly[] GetClrNamespaceAssemblyEntries()
		{
			return new []
			{
				new ClrNamespaceAssembly(typeof(NamespaceDeclarationManager)),
				new ClrNamespaceAssembly(typeof(Query)),
				new ClrNamespaceAssembly(typeof(Form)),
				new ClrNamespaceAssembly(typeof(Variable)),
				new ClrNamespaceAssembly(typeof(DtsTypeExtension)),
				new ClrNamespaceAssembly(typeof(ExecutionNode)),
				new ClrNamespaceAssembly(typeof(Command)),
			};
		}
	}
}
