using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// A value of a <see cref="ListType"/>.
    /// </summary>
    public sealed class DtsList : DtsListBase
    {
        internal DtsList(ListType type)
            : base(type)
        {
        }
    }
}
