/*
 * An empty class with no members, state or behaviour.
 */
namespace Cyledex.ReportingServices.Wpf.DocumentGeneration
{
  public class DocumentGenerationProcedure
  {
  }
}
