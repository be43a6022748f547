/*
 * Describes one DML namespace declaration and its prefix, in one of two shapes. In the first, it
 * is a single CLR namespace and assembly, and its DML name is built from them in the clr-namespace
 * form. In the second, it is an alias: the DML name is given, and it maps a set of CLR namespaces.
 * The static converters translate between the DML string and ClrNamespaceAssembly, and
 * NamespaceDeclarationManager uses them to key and look up declarations.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Cyledex.Dml
{
	/// <summary>
	/// Represents a namespace declaration.
	/// </summary>
	/// It contains an assembly level namespace name and zero or more declaration prefixes.
	public class NamespaceDeclaration
	{
		/// <summary>
		/// Represents a namespace declaration.
		/// </summary>
		/// <param name="namespaceName">CLR namespace or fully qualified type name.</param>
		/// <param name="assemblyName">CLR assembly name.</param>
		/// <param name="prefix">Namespace prefix.</param>
		public NamespaceDeclaration(string namespaceName, string assemblyName, string prefix)
			: this(new ClrNamespaceAssembly(namespaceName, assemblyName), prefix)
		{
		}

		/// <summary>
		/// Represents a namespace declaration.
		/// </summary>
		/// <param name="clrNamespace">The CLR namespace.</param>
		/// <param name="prefix">Namespace prefix.</param>
		public NamespaceDeclaration(ClrNamespaceAssembly clrNamespace, string prefix)
		{
			this.ClrNamespace = clrNamespace;
			this.DmlNamespaceName = ConvertClrNamespaceToDmlNamespace(this.ClrNamespace);
			this.Prefix = prefix;
		}

        /// <summary>
        /// Represents a namespace declaration.
        /// </summary>
        public NamespaceDeclaration(string aliasNamespaceName, string prefix, IEnumerable<ClrNamespaceAssembly> mappedClrNamespaces)
        {
            // The alias form leaves ClrNamespace null, so callers check IsAliasForClrNamespaces
            // before using it.
            this.DmlNamespaceName = aliasNamespaceName;
            this.Prefix = prefix;
            _mappedClrNamespaces = mappedClrNamespaces;
        }

        /// <summary>
        /// Returns <b>true</b> of this is a namescape that maps multiple other (CLR) namespaces.
        /// </summary>
        public bool IsAliasForClrNamespaces
        {
            get
            {
                // Any non-null mapped set marks the alias form, even an empty one.
                return _mappedClrNamespaces != null;
            }
        }

		/// <summary>
		/// CLR namespace and assembly represented using DML syntax.
		/// </summary>
		public string DmlNamespaceName { get; private set; }

		/// <summary>
		/// The CLR namespace and assembly names.
		/// </summary>
		internal ClrNamespaceAssembly ClrNamespace { get; private set; }

		/// <summary>
		/// Namespace prefix.
		/// </summary>
		public string Prefix { get; private set; }

        private IEnumerable<ClrNamespaceAssembly> _mappedClrNamespaces;

        /// <summary>
        /// If the current namespace declartion is an alias for other (CLR) namespaces, this property references the mapped namespaces.
        /// </summary>
        public IEnumerable<ClrNamespaceAssembly> MappedClrNamespaces
        {
            get
            {
                return _mappedClrNamespaces;
            }
        }

        internal static ClrNamespaceAssembly ConvertDmlNamespaceToClrNamespace(string dmlNamespace)
		{
			// The greedy namespace group stops at the last semicolon, and trailing spaces before
			// the end stay inside the captured groups because .* takes them first. For example,
			// "clr-namespace:My.Ns; assembly=MyLib" yields "My.Ns" and "MyLib".
			string nsPatternString = @"^\s*clr-namespace:\s*(?<NAMESPACE_NAME>.*)\s*;\s*assembly\s*=\s*(?<ASSEMBLY_NAME>.*)\s*$";
			Match nsPatternMatch = Regex.Match(dmlNamespace, nsPatternString);

			if (!nsPatternMatch.Success)
			{
				// Any string not in this form gives null rather than an exception;
				// TryAddDeclaration turns that null into an error.
				return null;
			}

			string clrNamespace = nsPatternMatch.Groups["NAMESPACE_NAME"].Value;
			string assemblyName = nsPatternMatch.Groups["ASSEMBLY_NAME"].Value;
			return new ClrNamespaceAssembly(clrNamespace, assemblyName);
		}

		internal static string ConvertClrNamespaceToDmlNamespace(ClrNamespaceAssembly clrNamespace)
		{
			// Builds the form the pattern above reads, with a space after the semicolon. This
			// exact string is also the dictionary key the manager stores and looks up, so every
			// key must be built here.
			return string.Format("clr-namespace:{0}; assembly={1}", clrNamespace.NamespaceName, clrNamespace.AssemblyName);
		}
	}
}
