/*
 * Keeps the namespace declarations known to a DML document and resolves types through them.
 * Declarations are stored by DML namespace name. Alias declarations are also indexed by each CLR
 * namespace they map, so a type can be found either by its own clr-namespace string or through an
 * alias. Callers register declarations from namespace strings with TryAddDeclaration or
 * AddAliasDeclaration and resolve type names with GetType. The GetDeclarationForType methods map
 * types back to declarations, and one of them can create a declaration with a generated prefix.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Cyledex.Dml
{
	/// <summary>
	/// Manages DML namespace declarations.
	/// </summary>
	public class NamespaceDeclarationManager
	{
		private const string NAMESPACE_DML = "http://www.dmlvendor.example/dml";

		/// <summary>
		/// Represents all namespace declaraions. Key is the declared DML namespace name.
		/// </summary>
		private Dictionary<string, NamespaceDeclaration> _namespaceNameToDeclarationMappings = new Dictionary<string, NamespaceDeclaration>();


        /// <summary>
        /// Represents all namespace declarations that map multiple (CLR) namespaces. Key is the declared CLR namespace name.
        /// </summary>
        private Dictionary<ClrNamespaceAssembly, NamespaceDeclaration> _mappedClrNamespaceToDeclarationMappings = new Dictionary<ClrNamespaceAssembly, NamespaceDeclaration>();


        /// <summary>
        /// The constructor is internal, so instances are created only inside this assembly.
        /// </summary>
        internal NamespaceDeclarationManager()
		{
		}

		/// <summary>
		/// All namespace declarations.
		/// </summary>
		public IEnumerable<NamespaceDeclaration> NamespaceDeclarations
		{
			get
			{
				// Alias declarations are listed here too, because AddAliasDeclaration stores them
				// in the same dictionary.
				return _namespaceNameToDeclarationMappings.Values;
			}
		}

		/// <summary>
		/// Adds a namespace delcaration if it doesn't already exists.
		/// </summary>
		/// <param name="dmlNamespaceName">CLR namespace and assembly representation (using DML syntax) of the reference DML namespace.</param>
		/// <param name="prefix">Prefix to use for the delcaration.</param>
		internal NamespaceDeclaration TryAddDeclaration(string dmlNamespaceName, string prefix)
		{
			// An existing entry wins and the prefix argument is ignored, so declaring the same
			// namespace again with another prefix returns the first declaration unchanged.
			if (this._namespaceNameToDeclarationMappings.ContainsKey(dmlNamespaceName))
				return _namespaceNameToDeclarationMappings[dmlNamespaceName];
			ClrNamespaceAssembly clrNs = NamespaceDeclaration.ConvertDmlNamespaceToClrNamespace(dmlNamespaceName);
			// Any string not in clr-namespace form fails here with an exception, including an
			// alias name that was never added.
			if (clrNs == null)
				throw new Exception(string.Format("The namespace '{0}' is not defined.", dmlNamespaceName));
			var nd = new NamespaceDeclaration(clrNs, prefix);
			this._namespaceNameToDeclarationMappings.Add(dmlNamespaceName, nd);
			return nd;
		}

        /// <summary>
        /// Adds an alias namespace delcaration if it doesn't already exists.
        /// </summary>
        /// <param name="aliasNamespaceName">Alias namespace to use - must be unique.</param>
        /// <param name="prefix">Prefix to use for the delcaration.</param>
        /// <param name="mappedClrNamespaces">CLR namespaces to be mapped by this namespace declaration.</param>
        public NamespaceDeclaration AddAliasDeclaration(string aliasNamespaceName, string prefix, IEnumerable<ClrNamespaceAssembly> mappedClrNamespaces)
        {
            // Unlike TryAddDeclaration, a repeated name is an error here, not a lookup.
            if (this._namespaceNameToDeclarationMappings.ContainsKey(aliasNamespaceName))
                throw new Exception(string.Format("The namespace declaration for the namespace '{0}' already exists.", aliasNamespaceName));

            var nd = new NamespaceDeclaration(aliasNamespaceName, prefix, mappedClrNamespaces);
            this._namespaceNameToDeclarationMappings.Add(aliasNamespaceName, nd);

            // Each CLR namespace can belong to only one alias, because Dictionary.Add throws on a
            // repeat. By then the alias itself has already been stored.
            foreach(var mappedClrNamespace in mappedClrNamespaces)
            {
                _mappedClrNamespaceToDeclarationMappings.Add(mappedClrNamespace, nd);
            }

            return nd;
        }

		/// <summary>
		/// Tries to retrives the namespace declaration in which the specified type could be defined.
		/// </summary>
		/// <param name="type"><see cref="Type"/> for which the corresponding declared DML namespace is requested.</param>
		/// <returns>The namespace declaration or <b>null</b>, if it does not exist.</returns>
		internal NamespaceDeclaration TryGetDeclarationForType(Type type)
		{
			// The direct declaration is checked first, so if a type's own clr-namespace string is
			// declared, that declaration wins even when an alias also maps its namespace. The
			// alias lookup depends on ClrNamespaceAssembly equality as a dictionary key.
			ClrNamespaceAssembly targetClrNamespace = new ClrNamespaceAssembly(type);
			string targetDmlNamespace = NamespaceDeclaration.ConvertClrNamespaceToDmlNamespace(targetClrNamespace);

            NamespaceDeclaration targetNsDeclaration;
			if (this._namespaceNameToDeclarationMappings.TryGetValue(targetDmlNamespace, out targetNsDeclaration))
			{
                return targetNsDeclaration;
			}

            if (_mappedClrNamespaceToDeclarationMappings.TryGetValue(targetClrNamespace, out targetNsDeclaration))
            {
                return targetNsDeclaration;
            }

			// On a miss, TryGetValue sets the out value to null, so this returns null when neither
			// lookup finds the type.
			return targetNsDeclaration;
		}

		/// <summary>
		/// Retrives the namespace declaration in which the specified type is defined.
		/// </summary>
		/// <param name="type"><see cref="Type"/> for which the corresponding declared DML namespace is requested.</param>
		/// <returns>The namespace declaration.</returns>
		/// If the requested declaration does not exist, an exception will be thrown.
		internal NamespaceDeclaration GetDeclarationForType(Type type)
		{
			NamespaceDeclaration declaration = TryGetDeclarationForType(type);
			if (declaration == null)
				throw new Exception(string.Format("Namespace for type '{0}' does not exist.", type));
			return declaration;
		}

		/// <summary>
		/// Retrives or creates the namespace declaration in which the specified type is defined.
		/// </summary>
		/// <param name="type"><see cref="Type"/> for which the corresponding declared DML namespace is requested.</param>
		/// <returns>The namespace declaration.</returns>
		internal NamespaceDeclaration GetOrCreateDeclarationForType(Type type)
		{
			NamespaceDeclaration declaration = TryGetDeclarationForType(type);
			if (declaration != null)
				return declaration;

			string nsPrefix;
			// The empty prefix is used only when the dictionary is empty, so it goes to the first
			// declaration. Otherwise the prefix is "ns" plus the current entry count, which
			// includes alias and parsed declarations; for example, three existing entries give
			// "ns3".
			if (this._namespaceNameToDeclarationMappings.Count == 0)
				nsPrefix = "";
			else
			{
				int namespaceInstanceCount = this._namespaceNameToDeclarationMappings.Count;
				nsPrefix = "ns" + namespaceInstanceCount.ToString();
			}
			// The key is the same clr-namespace string TryGetDeclarationForType looked up, so the
			// next call for any type in this namespace and assembly finds this entry.
			ClrNamespaceAssembly targetClrNamespace = new ClrNamespaceAssembly(type);
			string targetDmlNamespace = NamespaceDeclaration.ConvertClrNamespaceToDmlNamespace(targetClrNamespace);
			declaration = new NamespaceDeclaration(new ClrNamespaceAssembly(type), nsPrefix);
			this._namespaceNameToDeclarationMappings.Add(targetDmlNamespace, declaration);
			return declaration;
		}

		/// <summary>
		/// Retrives the namespace declaration corresponding to the specified CLR namespace name.
		/// </summary>
		/// <param name="namespaceName">Prefix for which the corresponding declared DML namespace is requested.</param>
		/// <returns>DML namespace or <b>null</b>.</returns>
		internal NamespaceDeclaration GetDeclaration(string namespaceName)
		{
			// A null or empty name means the default namespace, found by scanning for the
			// declaration whose prefix is empty. If there is none, the result is null.
			if (string.IsNullOrEmpty(namespaceName))
			{
				return _namespaceNameToDeclarationMappings.Values.FirstOrDefault(nd => nd.Prefix.Equals(""));
			}

			// Otherwise the argument is matched as a full DML namespace name, not as a prefix.
			if (!this._namespaceNameToDeclarationMappings.ContainsKey(namespaceName))
			{
				return null;
			}
			return this._namespaceNameToDeclarationMappings[namespaceName];
		}

		/// <summary>
		/// Finds the specified type in the namespaces identified by the specified namespace name.
		/// </summary>
		/// <param name="dmlNamespaceName">Name of the namespace in which to look for the type.</param>
		/// <param name="typeName">The name of the type to find.</param>
		/// <returns>Returns a <see cref="System.Type"/> object representing the specified type, if found; otherwise, returns <B>null</B>.</returns>
		internal Type GetType(string dmlNamespaceName, string typeName)
		{
			NamespaceDeclaration namespaceDeclaration = this.GetDeclaration(dmlNamespaceName);
			// An unknown namespace gives null rather than an exception, just as an unknown type
			// does.
			if (namespaceDeclaration == null)
				return null;
			return GetType(namespaceDeclaration, typeName);
		}

		/// <summary>
		/// Finds the specified type in the specified namespace.
		/// </summary>
		/// <param name="namespaceDeclaration">The namespaceDeclaration in which to look for the type.</param>
		/// <param name="typeName">The name of the type to find.</param>
		/// <returns>Returns a <see cref="System.Type"/> object representing the specified type, if found; otherwise, returns <B>null</B>.</returns>
		internal Type GetType(NamespaceDeclaration namespaceDeclaration, string typeName)
		{
            // For an alias, mapped CLR namespaces are tried in their enumeration order and the
            // first match wins. If two of them define the same type name, the earlier one is
            // returned.
            if(namespaceDeclaration.IsAliasForClrNamespaces)
            {
                foreach(var clrNamespace in namespaceDeclaration.MappedClrNamespaces)
                {
                    var result = clrNamespace.TryGetTypeByName(typeName);
                    if (result != null)
                        return result;
                }
                return null;
            }
            
            // A single-namespace declaration delegates directly to its one CLR namespace.
            return namespaceDeclaration.ClrNamespace.TryGetTypeByName(typeName);
		}
	}
}
