/*
 * Builds a DocStorageAccountConnectionString and returns its type, plus the connection string when
 * starting from settings, so callers never hold the wrapper object.
 */
namespace Cyledex.AX.Storage.Azure
{
    public static class StorageAccountConnectionStringHelper
    {
        public static DocStorageAccountConnectionStringType GetConnectionStringAndType(DocStorageAccountConnectionStringSettings connectionStringSettings, out string connectionString)
        {
            // The out parameter is set from the same object whose type is returned, so the two
            // always match.
            var csObj = new DocStorageAccountConnectionString(connectionStringSettings);

            connectionString = csObj.ConnectionString;
            return csObj.ConnectionStringType;
        }

        public static DocStorageAccountConnectionStringType ValidateConnectionString(string connectionString)
        {
            // Only the type is reported.
            var csObj = new DocStorageAccountConnectionString(connectionString);

            return csObj.ConnectionStringType;
        }
    }
}
