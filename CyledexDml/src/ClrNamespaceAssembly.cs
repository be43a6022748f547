using System;

namespace Cyledex.Dml {

	/// <summary>
	/// Structure that holds information for a CLR namespace and an assembly with implementation for this namespace. It
	/// defines a reference to a CLR namespace for use in xaml markup.
	/// </summary>
	public class ClrNamespaceAssembly {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ClrNamespaceAssembly"/> class.
		/// </summary>
		/// <param name="namespaceName">The name of CLR namespace. Cannot be null.</param>
		/// <param name="assemblyName">
		/// The name of the assembly that contains the types in the namespace specified by namespaceName.
		/// Can be null. If assemblyName is not specified (null), it is resolved to the assembly name implicitly.
		/// </param>
		public ClrNamespaceAssembly(string namespaceName, string assemblyName) {
			this.NamespaceName = namespaceName;
			this.AssemblyName = assemblyName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClrNamespaceAssembly"/> class.
		/// </summary>
		/// <param name="type"> The type that belongs to the namespace and the assembly.</param>
		public ClrNamespaceAssembly(Type type)
			: this(type.Namespace, type.Assembly.GetName().Name) {
		}

		#endregion
		#region CLR version information

		/// <summary>
		/// Gets the CLR namespace.
		/// </summary>
		public string NamespaceName { get; private set; }

		/// <summary>
		/// Gets the assembly with implementation for the namespace.
		/// </summary>
		public string AssemblyName { get; private set; }

		#endregion
		#region Hash and equality

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode() {
			// Null names concatenate as empty strings, so this does not throw when AssemblyName is
			// null.
			return (this.NamespaceName + this.AssemblyName).GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified <paramref name="obj"/> is equal to the current <see cref="ClrNamespaceAssembly"/> object.
		/// If <paramref name="obj"/> is also of type <see cref="ClrNamespaceAssembly"/> objects are comapared even if <paramref name="obj"/>
		/// is located in different memory address.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="Cyledex.Dml.ClrNamespaceAssembly"/>.</param>
		public override bool Equals(object obj) {
			if(!(obj is ClrNamespaceAssembly)) {
				return false;
			}
			// Delegates to operator ==, so Equals and == always give the same result.
			return this == (ClrNamespaceAssembly)obj;
		}

		/// <summary>
		/// Determines whether the specified <paramref name="obj1"/> is equal to the specified <paramref name="obj2"/> .
		/// </summary>
		/// <param name="obj1">The first <see cref="ClrNamespaceAssembly"/> object to compare with. Cannot be null</param>
		/// <param name="obj2">The second <see cref="ClrNamespaceAssembly"/> object to compare with. Cannot be null</param>
		public static bool operator ==(ClrNamespaceAssembly obj1, ClrNamespaceAssembly obj2) {
			// Null checks use ReferenceEquals, because using == here would call this operator
			// again.
			if(object.ReferenceEquals(obj1, null) && object.ReferenceEquals(obj2, null)) {
				return true;
			}
			if(object.ReferenceEquals(obj1, null) && !object.ReferenceEquals(obj2, null)) {
				return false;
			}
			if(!object.ReferenceEquals(obj1, null) && object.ReferenceEquals(obj2, null)) {
				return false;
			}
			// Equality is decided by comparing each name, with null treated as empty, which keeps it
			// consistent with GetHashCode.
			return string.Equals(obj1.NamespaceName ?? string.Empty, obj2.NamespaceName ?? string.Empty, StringComparison.Ordinal)
				&& string.Equals(obj1.AssemblyName ?? string.Empty, obj2.AssemblyName ?? string.Empty, StringComparison.Ordinal);
		}

		/// <summary>
		/// Determines whether the specified <paramref name="obj1"/> is not equal to the specified <paramref name="obj2"/> .
		/// </summary>
		/// <param name="obj1">The first <see cref="ClrNamespaceAssembly"/> object to compare with. Cannot be null</param>
		/// <param name="obj2">The second <see cref="ClrNamespaceAssembly"/> object to compare with. Cannot be null</param>
		public static bool operator !=(ClrNamespaceAssembly obj1, ClrNamespaceAssembly obj2) {
			// Defined through == so the two operators always stay opposite.
			return !(obj1 == obj2);
		}

		#endregion
		#region Internal methods

		internal Type TryGetTypeByName(string typeName) {
			// For example, "Cyledex.Dml" plus "ManagedObject" with assembly "CyledexDml" gives
			// "Cyledex.Dml.ManagedObject, CyledexDml". Without an assembly, Type.GetType looks
			// only in the calling assembly and mscorlib.
			var name = NamespaceName + "." + typeName;
			if(!string.IsNullOrEmpty(AssemblyName)) {
				name = name + ", " + AssemblyName;
			}
			// This Type.GetType overload returns null instead of throwing when no type is found.
			return Type.GetType(name);
		}

		#endregion
	}
}
