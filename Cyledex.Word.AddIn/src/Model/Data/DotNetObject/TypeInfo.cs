/*
 * Describes a CLR type by assembly, name, kind and members. The collection item type is stored as
 * an id and resolved through an INetTypeManager. Equality and hashing use FullName only, so
 * same-named types from different assemblies compare equal. A TypeInfo also equals a System.Type
 * with the same full name.
 */
#region ***[Using directives]********************
using System;
using System.Collections.Generic;
using System.Linq;
#endregion ***[Using directives]********************

namespace Cyledex.ClrTypeSystem.Metadata
{
    [Serializable]
    public class TypeInfo
    {
        private List<MemberInfo> _members = new List<MemberInfo>();

        public TypeInfo(INetTypeManager ownerNetTypeManager)
        {
            OwnerNetTypeManager = ownerNetTypeManager;
            // Id stays 0 until set internally.
            Id = 0;
        }

        internal INetTypeManager OwnerNetTypeManager { get; set; }

        public int Id { get; internal set; }

        public string AssemblyName { get; internal set; }

        public string AssemblyFullName { get; internal set; }

        public string Name { get; internal set; }

        public string FullName { get; internal set; }

        public string UniqueName
        {
            get { return AssemblyFullName + "@" + FullName; }
        }

        public TypeKind Kind { get; internal set; }

        public string Namespace { get; internal set; }

        public List<MemberInfo> Members { get { return _members; } }

        public bool IsNested
        {
            // Nested types use '+' in their full names, as in "N.Outer+Inner".
            get { return FullName.Contains('+'); }
        }

        public bool IsSimple { get; internal set; }

        public bool IsNumber { get; internal set; }

        public bool IsCollection { get; internal set; }

        public int CollectionItemTypeId { get; internal set; }

        public TypeInfo CollectionItemType
        {
            get { return OwnerNetTypeManager.GetTypeById(CollectionItemTypeId); }
        }

        /// <summary>
        /// Returns null when no member has the name. SingleOrDefault throws if two members share
        /// it.
        /// </summary>
        public MemberInfo GetMember(string memberName)
        {
            return _members.SingleOrDefault(m => m.Name == memberName);
        }

        public override string ToString()
        {
            return FullName;
        }

        /// <summary>
        /// Matches another TypeInfo or a System.Type by FullName. Any other object, including null,
        /// is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TypeInfo)
                return FullName.Equals(((TypeInfo)obj).FullName);

            return obj is Type && FullName.Equals(((Type)obj).FullName);
        }

        public override int GetHashCode()
        {
            return FullName.GetHashCode();
        }

        /// <summary>
        /// Defined only for a TypeInfo and a Type. Two TypeInfo operands match no overload here and
        /// compare by reference. A null TypeInfo equals only a null Type.
        /// </summary>
        public static bool operator ==(TypeInfo type, Type rflType)
        {
            if (ReferenceEquals(type, null) && ReferenceEquals(rflType, null))
                return true;

            if (ReferenceEquals(type, null))
                return false;

            return type.Equals(rflType);
        }

        public static bool operator !=(TypeInfo type, Type rflType)
        {
            return !(type == rflType);
        }
    }
}
