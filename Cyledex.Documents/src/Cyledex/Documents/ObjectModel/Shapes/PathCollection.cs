using System.Collections.Generic;
using System.Runtime.InteropServices;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a collection of <see cref="Path"/>.
    /// </summary>
    [ComVisible(true)]
    public class PathCollection : List<Path>
    {
    }
}
