/// <summary>
/// Kinds of storage service, Blob, Table, Queue or File, with None at zero.
/// </summary>
internal enum StorageServiceType
{
    None = 0,
    Blob = 1,
    Table = 2,
    Queue = 3,
    File = 4
}
