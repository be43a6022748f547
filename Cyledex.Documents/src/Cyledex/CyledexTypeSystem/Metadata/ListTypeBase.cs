/*
 * Base for list-like complex types. It passes null names to its base and keeps only the element
 * type's full name, which ElementType resolves through the type manager on each read, giving null
 * while that type is unregistered.
 */
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    [ComVisible(true)]
    public abstract class ListTypeBase : ComplexTypeBase
    {
        private string elementTypeFullName;

        internal ListTypeBase(TypeManager typeManager, string elementTypeFullName)
            : base(typeManager, null, null, null)
        {
            this.elementTypeFullName = elementTypeFullName;
        }

        public TypeBase ElementType
        {
            get { return this.OwnerTypeManager.GetTypeByFullName(elementTypeFullName); }
        }
    }
}
