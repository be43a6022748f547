/*
 * Declares the service contracts for name scopes, name lookup, the root object, the target object
 * and property, and type lookup by namespace prefix.
 */
using System;

namespace Cyledex.Dml
{
    public interface INameScope
    {
        object FindObjectByName(string name);

        void RegisterName(string name, object scopedObject);

        void UnregisterName(string name);
    }

    public interface INameToInstanceResolver
    {
        /// <summary>
        /// Returns the named object, or whatever the implementer yields when the name is unknown.
        /// </summary>
        object TryGetObjectByName(string name);
    }

    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }

    public interface ITargetProvider
    {
        object TargetObject { get; }
        string TargetPropertyName { get; }
    }

    public interface ITypeResolver
    {
        /// <summary>
        /// Maps a declared namespace prefix and a type name to a Type.
        /// </summary>
        Type TryGetTypeByNamespacePrefixAndName(string namespacePrefix, string name);
    }
}
