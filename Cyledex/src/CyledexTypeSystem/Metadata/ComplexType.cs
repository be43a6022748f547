using System;
using System.Linq;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.Utilities;

namespace Cyledex.CyledexTypeSystem.Metadata
{
	#region ComplexType

	/// <summary>
	/// Class ComplexType defines a complex type.
	/// </summary>
	public sealed class ComplexType : ComplexTypeBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexType"/> class.
		/// </summary>
		/// <param name="typeManager">Type manager.</param>
		/// <param name="name">Type name.</param>
		/// <param name="cns">Type namespace.</param>
		/// <param name="originKey">Origin key.</param>
		internal ComplexType(TypeManager typeManager, string name, string cns, string originKey)
			: base(typeManager, name, cns, originKey)
		{
		}

		/// <summary>
		/// Creates an instance of the type.
		/// </summary>
		/// <returns>A value of this complex type.</returns>
		public DtsObject CreateInstance()
		{
			return new DtsObject(this);
		}

		/// <summary>
		/// Adds a named item of the given type and returns its metadata instance.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="type">The type of the field.</param>
		/// <returns>A <see cref="FieldInfo"/> instance representing the field.</returns>
		public FieldInfo AddField(string name, TypeBase type)
		{
			// Reference comparison: both types must belong to the very same TypeManager instance.
			if ((object)OwnerTypeManager != (object)type.OwnerTypeManager)
				throw new Exception(string.Format("Cannot add field \"{0}\" to {1} from type {2} since they belong to different schemas.", name, FullName, type.FullName));
			

			// Only the type's full name is stored, so the field's type is referenced by name.
			return AddField(name, type.FullName, null, null);
		}
		#endregion ComplexType
	}
}
