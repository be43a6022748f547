using System;
using System.Collections.Generic;

using Cyledex.Xml;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem.Metadata
{
	/// <summary>
	/// Defines an aggregate type in the type system.
	/// </summary>
	[ComVisible(true)]
	public abstract class ComplexTypeBase : TypeBase
	{
		private string name;
		/// <summary>
		/// Keyed by field name. Names are unique within a type.
		/// </summary>
		private Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
		private FieldInfo[] fieldInfos;
		private string ns;
		private string originKey;

		internal ComplexTypeBase(TypeManager owner, string name, string ns, string originKey)
			: base(owner)
		{
			this.name = name;
			this.SetNamespace(ns);
			this.SetOriginKey(originKey);
		}

		/// <summary>
		/// Specifies the computational kind of the type.
		/// </summary>
		public override TypeKind Kind { get { return TypeKind.Complex; } }

		/// <summary>
		/// Returns a list of member definitions.
		/// </summary>
		public FieldInfo[] Fields
		{
			get
			{
				if (this.fieldInfos == null)
					this.fieldInfos = this.fields.Values.ToArray();
				return this.fieldInfos;
			}
		}

		/// <summary>
		/// Specifies the name of the type.
		/// </summary>
		public override string Name { get { return name; } }

		/// <summary>
		/// Specifies the full name of the type.
		/// </summary>
		public override string FullName { get { return BuildFullName(Name, Namespace); } }

		/// <summary>
		/// Specifies the namespace of the complex type.
		/// </summary>
		public string Namespace { get { return ns; } }

		private void SetNamespace(string value)
		{
			this.ns = value;
		}

		/// <summary>
		/// Connects the type to metadata about its origin.
		/// </summary>
		public string OriginKey { get { return originKey; } }

		private void SetOriginKey(string value)
		{
			this.originKey = value;
		}

		/// <summary>
		/// Returns a field by name. If no field exists with a given name, returns <c>null</c>.
		/// </summary>
		/// <param name="name">The name of the member.</param>
		/// <exception cref="ArgumentNullException">The argument <c>name</c> is <c>null</c>.</exception>
		/// <returns>A <see cref="FieldInfo"/> or <c>null</c> if no field with given name exists in the current type.</returns>
		public FieldInfo TryGetField(string name)
		{
			if (this.fields.ContainsKey(name) == false)
				return null;
			return this.fields[name];
		}

		/// <summary>
		/// Returns a field by name. If no field exists with a given name, throws an exception.
		/// </summary>
		/// <param name="name">The name of the member.</param>
		/// <exception cref="ArgumentNullException">The argument <c>name</c> is <c>null</c>.</exception>
		/// <exception cref="KeyNotFoundException">No field exists in the current type with a given name.</exception>
		/// <returns>A <see cref="FieldInfo"/> instance.</returns>
		public FieldInfo GetField(string name)
		{
			return this.fields[name];
		}

		internal FieldInfo CreateField(string name, string typeName, string canAccessExpress, string accessExpress)
		{
			FieldInfo field = new FieldInfo(this, name, typeName, canAccessExpress, accessExpress);
			// A duplicate field name makes Dictionary.Add throw ArgumentException.
			this.fields.Add(name, field);
			this.fieldInfos = null;
			return field;
		}

		internal static string BuildFullName(string name, string ns)
		{
			// An empty or null namespace yields the bare name. Otherwise the result is the
			// namespace, the separator, then the name.
			return string.IsNullOrEmpty(ns) ? name : ns + ResourceStrings.NamespaceSeparator + name;
		}
	}
}
