namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Supported products for software activation 
    /// </summary>
    public enum DocProductType
    {
        /// <summary>
        /// Cyledex AX (full library)
        /// </summary>
        CyledexAX = 3,
    }
}
