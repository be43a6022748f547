/*
 * Describes a property or field of a described type. Its own type is stored only as an id.
 */
using System;

namespace Cyledex.ClrTypeSystem.Metadata
{
    [Serializable]
    public class MemberInfo
    {
        public MemberInfo(INetTypeManager ownerNetTypeManager, TypeInfo ownerType)
        {
            OwnerNetTypeManager = ownerNetTypeManager;
            OwnerType = ownerType;
        }

        internal INetTypeManager OwnerNetTypeManager { get; set; }

        internal TypeInfo OwnerType { get; set; }
        
        public string Name { get; internal set; }

        public MemberKind Kind { get; internal set; }

        public bool IsCollection { get; internal set; }
        
        public int TypeId { get; internal set; }

        /// <summary>
        /// Looked up on every read through OwnerNetTypeManager, so the manager must be set and must
        /// know TypeId.
        /// </summary>
        public TypeInfo Type
        {
            get { return OwnerNetTypeManager.GetTypeById(TypeId); }}
    }

    public enum MemberKind
    {
        Property = 1,
        Field = 2
    }
}
