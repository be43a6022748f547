using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem
{
    /// <summary>
    /// Provides access to a type manager.
    /// </summary>
    [ComVisible(true)]
    public interface ITypeManagerProvider
    {
        /// <summary>
        /// Gets the type manager.
        /// </summary>
        /// <returns>The type manager.</returns>
        Cyledex.CyledexTypeSystem.Metadata.TypeManager GetTypeManager();
    }
}
