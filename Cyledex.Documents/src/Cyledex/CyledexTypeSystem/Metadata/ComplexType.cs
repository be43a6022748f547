using System;


using Cyledex.CyledexTypeSystem.Data;
using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem.Metadata
{
	/// <summary>
	/// Defines a complex type in the type system.
	/// </summary>
	[ComVisible(true)]
	public sealed class ComplexType : ComplexTypeBase
	{
		internal ComplexType(TypeManager owner, string name, string ns, string originKey)
			: base(owner, name, ns, originKey)
		{
		}

		/// <summary>
		/// Creates a complex value of the current type with empty field values.
		/// </summary>
		/// <returns>A typed complex value of type <c>this</c> with all field values empty.</returns>
		public DtsObject CreateInstance()
		{
			return new DtsObject(this);
		}

		/// <summary>
		/// Adds a new field to the struct type.
		/// </summary>
		/// <param name="name">The name of the new member.</param>
		/// <param name="type">The type of the new member.</param>
		/// <returns>The added member definition.</returns>
		public FieldInfo AddField(string name, TypeBase type)
		{
			// Both types must belong to the same type manager, because the field stores only the
			// type's full name, which is resolved in its owner's context.
			if (this.OwnerTypeManager != type.OwnerTypeManager)
				throw new Exception(string.Format(ResourceStrings.AddField_TypeManagerMismatch, name, FullName, type.FullName));
			// The access expressions are left null for fields added this way.
			return CreateField(name, type.FullName, null, null);
		}
	}
}
