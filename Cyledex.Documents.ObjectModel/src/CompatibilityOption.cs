/// <summary>
/// Names three compatibility options, numbered zero to two, for internal use.
/// </summary>
internal enum CompatibilityOption
{
    FloatingObjectPlacement = 0,
    KeepWithNextChain = 1,
    TextColumnsEqualization = 2,
}
