/*
 * Root of the type hierarchy: every type is bound at construction to the TypeManager that owns it,
 * and subclasses supply Kind, Name and FullName. DisplayName defaults to Name, and ToString
 * returns FullName, so a type prints as its full name.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    /// <summary>
    /// Represents singletone type in the system.
    /// </summary>
    [TypeConverter(typeof(TypeBaseToStringConverter))]
    [ComVisible(true)]
    public abstract class TypeBase
    {
        private TypeManager owner;

        internal TypeBase(TypeManager owner)
        {
            this.SetOwner(owner);
        }

        public TypeManager OwnerTypeManager
        {
            get { return this.owner; }
        }

        private void SetOwner(TypeManager value)
        {
            this.owner = value;
        }
        
        public virtual string DisplayName
        {
            get { return this.Name; }
        }
        
        public abstract TypeKind Kind { get; }

        public abstract string Name { get; }

        public abstract string FullName { get; }

        public override string ToString()
        {
            return this.FullName;
        }
    }
}
