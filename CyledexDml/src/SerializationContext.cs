/*
 * Holds the per-run state of serialization and deserialization: a stack of name scopes, generated
 * names for DML object nodes, a cache of TypeAbstraction objects per Type, and the collected
 * errors and warnings. It also serves as the root-object, name and type resolver that converters
 * and markup extensions can query. Name registration and lookup always go to the scope on top of
 * the stack. Scopes must therefore be pushed before any names are registered and popped in reverse
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Dml.Annotations;

namespace Cyledex.Dml
{
    internal class SerializationContext : ServiceProvider, IRootObjectProvider, INameToInstanceResolver, ITypeResolver
    {
        #region Private fields

        private readonly NamespaceDeclarationManager _namespaceDeclarationManager;
        /// <summary>
        /// Remembers the generated name of each node, so a repeated request returns the same name.
        /// </summary>
        private readonly Dictionary<DmlObjectNode, string> _dmlNodeToNameMappings = new Dictionary<DmlObjectNode, string>();
        /// <summary>
        /// One TypeAbstraction per Type, created on first request.
        /// </summary>
        private readonly Dictionary<Type, TypeAbstraction> _typeToTypeAbstractionMappings = new Dictionary<Type,TypeAbstraction>(); 
        /// <summary>
        /// Not readonly, because SetNameScopeStack can swap in another stack.
        /// </summary>
        private Stack<NameScope> _nameScopes = new Stack<NameScope>();
        private readonly List<DeserializationError> _errors = new List<DeserializationError>();
        #endregion

        #region Constructors
        internal SerializationContext(NamespaceDeclarationManager namespaceDeclarationManager)
        {
            _namespaceDeclarationManager = namespaceDeclarationManager;
        }

        # endregion

        #region Internal properties

        internal NamespaceDeclarationManager NamespaceDeclarationManager
        {
            get
            {
                return _namespaceDeclarationManager;
            }
        }

        public object RootObject { get; set; }

        internal DmlObjectNode RootDmlNode { get; set; }

        /// <summary>
        /// Returns the live list, so errors added later through AddError or AddWarning show up in
        /// it.
        /// </summary>
        internal List<DeserializationError> Errors
        {
            get
            {
                return _errors;
            }
        }

        #endregion

        #region Internal methods

        internal void RegisterNameScope(NameScope nameScope)
        {
            _nameScopes.Push(nameScope);
        }

        /// <summary>
        /// Scopes must be removed in reverse order of registration; the top scope is popped before
        /// the check, so on a mismatch it is already gone when the exception is thrown. An empty
        /// stack throws InvalidOperationException.
        /// </summary>
        internal void UnregisterNameScope(NameScope nameScope)
        {
            if (nameScope != _nameScopes.Pop())
            {
                throw new Exception("UnregisterNameScope failed because invalid name scope object was popped off the name scopes stack.");
            }
        }

        /// <summary>
        /// Only the innermost scope receives the name; with no scope registered, Peek throws
        /// InvalidOperationException.
        /// </summary>
        internal void RegisterInstanceName(object instance, string name)
        {
            var nameScope = _nameScopes.Peek();
            nameScope.RegisterName(name, instance);
        }

        /// <summary>
        /// Searches only the top scope, so names registered in outer scopes are not found here.
        /// </summary>
        public object TryGetObjectByName(string name)
        {
            var nameScope = _nameScopes.Peek();
            return nameScope.FindObjectByName(name);
        }

        /// <summary>
        /// Shallow copy: the new stack holds the same NameScope objects, so names registered in
        /// them stay visible through both stacks.
        /// </summary>
        internal Stack<NameScope> CloneNameScopeStack()
        {
            return new Stack<NameScope>(_nameScopes);
        }

        /// <summary>
        /// Replaces the stack outright; later pushes, pops and lookups act on the instance passed
        /// in.
        /// </summary>
        internal void SetNameScopeStack(Stack<NameScope> nameScopes)
        {
            _nameScopes = nameScopes;
        }

        /// <summary>
        /// Names come from the count of nodes already named: the first node gets "Elm_1", the
        /// second "Elm_2". The name is also written onto the node itself.
        /// </summary>
        internal string EnsureDmlObjectNodeName(DmlObjectNode dmlObjectNode)
        {
            string name;
            if (!_dmlNodeToNameMappings.TryGetValue(dmlObjectNode, out name))
            {
                name = "Elm_" + (_dmlNodeToNameMappings.Count + 1);
                dmlObjectNode.Name = name;
                _dmlNodeToNameMappings.Add(dmlObjectNode, dmlObjectNode.Name);
            }
            return name;
        }

        #endregion

        #region ITypeResolver members

        /// <summary>
        /// Returns null when no declaration has the prefix; the comparison is case-sensitive, and
        /// SingleOrDefault throws if two declarations share the prefix.
        /// </summary>
        public Type TryGetTypeByNamespacePrefixAndName(string namespacePrefix, string name)
        {
            var namespaceDeclaration =
                NamespaceDeclarationManager.NamespaceDeclarations.SingleOrDefault(
                    nd => nd.Prefix.Equals(namespacePrefix));
            if (namespaceDeclaration == null)
                return null;

            return NamespaceDeclarationManager.GetType(namespaceDeclaration, name);
        }

        #endregion

        /// <summary>
        /// Passes this context into each new TypeAbstraction, so abstractions built from it resolve
        /// further types through the same cache.
        /// </summary>
        internal TypeAbstraction GetAbstractionForType(Type type)
        {
            TypeAbstraction typeAbstraction;
            if (!_typeToTypeAbstractionMappings.TryGetValue(type, out typeAbstraction))
            {
                typeAbstraction = new TypeAbstraction(this, type);
                _typeToTypeAbstractionMappings.Add(type, typeAbstraction);
            }

            return typeAbstraction;
        }

        /// <summary>
        /// Errors and warnings share one list and are told apart only by Severity.
        /// </summary>
        public void AddError(string message)
        {
            _errors.Add(new DeserializationError(Severity.Error, message));
        }

        public void AddWarning(string message)
        {
            _errors.Add(new DeserializationError(Severity.Warning, message));
        }
    }
}
