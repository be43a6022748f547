/*
 * Holds a fixed name-prefix constant and a constant product-name string.
 */
using Cyledex.Toolkit.PowerFx;
using DocumentFormat.OpenXml.Math;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  internal static class BuiltInApplicationProperties
  {
    internal const string BUILT_IN_PROPERTY_PREFIX = "cyledex";

    public static string Product
    {
      get { return "Cyledex Toolkit"; }
    }
  }
}
