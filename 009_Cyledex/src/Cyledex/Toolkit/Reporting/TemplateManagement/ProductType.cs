namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
    /// <summary>
    /// Contains product type codes of supported products.
    /// </summary>
    internal enum ProductType
    {
        /// <summary>
        /// Denotes the .NET Framework API of the toolkit and
        /// the web application based on it.
        /// </summary>
        Toolkit = 0,

        /// <summary>
        /// The numbers are set explicitly and may be stored, so keep each value stable when adding
        /// members.
        /// </summary>
        CyledexAx = 3,
        Unknown = 4,
    }
}
