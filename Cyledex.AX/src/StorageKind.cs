/// <summary>
/// Five storage kinds, 0 to 4; None is the default value.
/// </summary>
internal enum StorageKind
{
    None = 0,
    Blob = 1,
    Table = 2,
    Queue = 3,
    File = 4,
}
