using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// A value of a <see cref="ComplexType"/>.
    /// </summary>
    public sealed class DtsObject : DtsObjectBase
    {
        internal DtsObject(ComplexType type)
            : base(type)
        {
        }
    }
}
