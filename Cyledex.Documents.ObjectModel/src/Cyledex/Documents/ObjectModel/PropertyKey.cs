using System;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// How a property value relates to its owner: a plain value, a child (tree node or composite
    /// format part) or a reference to an object elsewhere in the same document.
    /// </summary>
    internal enum PropertyKind
    {
        Normal = 0,
        TreeNode = 1,
        Reference = 2,
        Format = 3,
        CompositeFormatProperty = 4,
    }

    /// <summary>
    /// A registered property of a <see cref="DocumentObject"/> type (see DocumentObject.CreateProperty).
    /// </summary>
    internal sealed class PropertyKey<P> : FormatContext
    {
        private readonly string _name;
        private readonly PropertyKind _kind;
        private readonly Type _ownerType;
        private readonly P _defaultValue;
        private readonly Delegate _defaultValueFactory;
        private readonly Delegate _setter;

        public PropertyKey(string name, PropertyKind kind, Type ownerType, P defaultValue, Delegate defaultValueFactory, Delegate setter)
        {
            _name = name;
            _kind = kind;
            _ownerType = ownerType;
            _defaultValue = defaultValue;
            _defaultValueFactory = defaultValueFactory;
            _setter = setter;
        }

        public string GetPropertyName() { return _name; }
        public Type GetPropertyType() { return typeof(P); }
        public Type GetOwnerType() { return _ownerType; }
        public PropertyKind GetKind() { return _kind; }
        public P GetDefaultValue() { return _defaultValue; }
        object FormatContext.GetDefaultValue() { return _defaultValue; }
        public Delegate GetDefaultValueFactory() { return _defaultValueFactory; }
        public Delegate GetSetter() { return _setter; }

        public override string ToString() { return _ownerType.Name + "." + _name; }
    }

    /// <summary>
    /// Options handed down a format resolution chain.
    /// </summary>
    internal struct ContextFlags
    {
        public CharacterFormatResolveMode ResolveMode;
        public bool ReturnsPropertyChanged;
        public bool SkipCharacterStyle;

        public static ContextFlags FromResolveMode(CharacterFormatResolveMode mode)
        {
            return new ContextFlags { ResolveMode = mode };
        }

        public void SetSkipCharacterStyle(bool value) { SkipCharacterStyle = value; }
    }

    /// <summary>
    /// Values returned by resolution instead of a property value.
    /// </summary>
    internal static class Sentinels
    {
        public static readonly object Unset = new object();
        public static readonly object Changed = new object();
    }
}
