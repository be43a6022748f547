/*
 * Resolves numeric type ids to TypeInfo, which TypeInfo and MemberInfo use when reading them.
 */
namespace Cyledex.ClrTypeSystem.Metadata
{
    public interface INetTypeManager
    {
        TypeInfo GetTypeById(int typeId);
    }
}
