using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Utilities;

namespace Cyledex.CyledexTypeSystem.Metadata
{
	/// <summary>
	/// Class ComplexTypeBase defines the base class for complex types.
	/// </summary>
	public abstract class ComplexTypeBase : TypeBase
	{
		#region Fields

		/// <summary>
		/// A duplicate field name makes Add throw ArgumentException.
		/// </summary>
		private readonly Dictionary<string, FieldInfo> _fields = new Dictionary<string, FieldInfo>();
		private string _name;
		private FieldInfo[] _fieldsArr;
		private string _namespace;
		private string _originKey;

		internal const string NamespaceDelimiter = ".";

		#endregion //Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexTypeBase"/> class.
		/// </summary>
		/// <param name="typeManager">Type manager.</param>
		/// <param name="name">Type name.</param>
		/// <param name="cns">Type namespace.</param>
		/// <param name="originKey">Origin key.</param>
		internal ComplexTypeBase(TypeManager typeManager, string name, string cns, string originKey)
			: base(typeManager)
		{
			_name = name;
			SetNamespace(cns);
			SetOriginKey(originKey);
		}

		#region Properties

		/// <summary>
		/// Gets the kind of this type.
		/// </summary>
		/// <value>The kind of this type.</value>
		public override TypeKind Kind
		{
			get { return TypeKind.Complex; }
		}

		/// <summary>
		/// Gets the array of defined fields.
		/// </summary>
		/// <value>The array of defined fields.</value>
		public FieldInfo[] Fields
		{
			// The array is built on first read and rebuilt after a field is added;
			// order follows the dictionary's enumeration.
			get { return _fieldsArr ?? (_fieldsArr = _fields.Values.ToArray()); }
		}

		/// <summary>
		/// Gets the type name.
		/// </summary>
		/// <value>The name of the type.</value>
		public override string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the type full name. The full name is the name prefixed with the namespace and a forward (&quot;.&quot;) slash.
		/// </summary>
		/// <value>The type full name.</value>
		public override string FullName
		{
			// Arguments go in as (name, namespace), matching Concat's parameter order.
			get { return Concat(Name, Namespace); }
		}

		/// <summary>
		/// Gets the type namespace.
		/// </summary>
		/// <value>The type namespace.</value>
		public string Namespace
		{
			get { return _namespace; }
		}

		/// <summary>
		/// Sets the type namespace.
		/// </summary>
		/// <param name="cns">The namespace.</param>
		private void SetNamespace(string cns)
		{
			_namespace = cns;
		}

		/// <summary>
		/// Gets the type origin key.
		/// </summary>
		/// <value>The origin key.</value>
		public string OriginKey
		{
			get { return _originKey; }
		}

		/// <summary>
		/// Sets the type origin key.
		/// </summary>
		/// <param name="originKey">The origin key.</param>
		private void SetOriginKey(string originKey)
		{
			_originKey = originKey;
		}
		#endregion //Properties

		#region Methods

		/// <summary>
		/// Gets the type field metadata by given name. Returns <c>null</c> if type doesn't contain field with the given name.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <returns>Type field metadata instance or <c>null</c>.</returns>
		public FieldInfo TryGetField(string name)
		{
			if (!_fields.ContainsKey(name))
				return null;

			return _fields[name];
		}

		/// <summary>
		/// Gets the type field metadata by given name.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <returns>Type field metadata instance.</returns>
		public FieldInfo GetField(string name)
		{
			return _fields[name];
		}

		/// <summary>
		/// Adds type field metadata.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="type">The type of the field.</param>
		/// <param name="originKey">The field origin key.</param>
		/// <param name="rowOrder">The field row order.</param>
		/// <returns>Type field metadata instance.</returns>
		internal FieldInfo AddField(string name, string type, string originKey, string rowOrder)
		{
			FieldInfo fieldInfo = new FieldInfo(this, name, type, originKey, rowOrder);
			
			// Resets _fieldsArr so that Fields rebuilds the array on its next read.
			_fields.Add(name, fieldInfo);
			_fieldsArr = null;

			return fieldInfo;
		}

		/// <summary>
		/// Concatenates a type name with a namespace with a forward (&quot;.&quot;) slash.
		/// </summary>
		/// <param name="name">The type name.</param>
		/// <param name="cns">The namespace.</param>
		/// <returns>The type full name.</returns>
		internal static string Concat(string name, string cns)
		{
			// With no namespace the full name is just the name, e.g. "Order"; with namespace
			// "Sales" it is "Sales" + NamespaceDelimiter + "Order".
			if (string.IsNullOrEmpty(cns))
				return name;
			return string.Concat(cns, NamespaceDelimiter, name);
		}
		#endregion //Methods
	}
}
