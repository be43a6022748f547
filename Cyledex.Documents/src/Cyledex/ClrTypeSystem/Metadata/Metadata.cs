/*
 * Type lookup by integer id, plus kind enums starting at 1, so a zero default names no member.
 */
namespace Cyledex.ClrTypeSystem.Metadata
{
    internal interface INetTypeManager
    {
        TypeInfo GetTypeById(int typeId);
    }

    internal enum MemberKind
    {
        Property = 1,
        Field = 2,
    }

    internal enum TypeKind
    {
        Class = 1,
        Structure = 2,
        Interface = 3,
        Delegate = 4,
        Enum = 5,
    }
}
