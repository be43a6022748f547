/*
 * Gives a scope access to the TypeManager that holds its type metadata.
 */
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.ReportingServices.Data
{
	public interface IDtsScope
	{
		TypeManager DtsTypeManager { get; }
	}
}
