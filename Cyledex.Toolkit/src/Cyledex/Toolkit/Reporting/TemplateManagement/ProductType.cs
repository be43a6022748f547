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

        /// <summary>
        /// The reports toolkit for Dynamics 365 (the Office add-in layer saves its packages with the template
        /// information). Its number is not in the sources; 1 is one of the two left free.
        /// </summary>
        ReportsToolkitForD365 = 1,

        /// <summary>The name the Word add-in implementation uses for <see cref="CyledexAx"/> (two names, one value).</summary>
        Cyledex_AX = CyledexAx,
    }
}
