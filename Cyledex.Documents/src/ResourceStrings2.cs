/// <summary>
/// Holds thirty-six strings, each produced by passing a fixed integer to ResourceStrings.hwa and
/// stored in a public static readonly field, so callers read the stored result instead of repeating
/// the call. The fields are filled once by the type's static initialization, in declaration order,
/// before any of them is first used. They cannot be reassigned afterward.
/// </summary>
static class ResourceStrings2
{
    /// <summary>
    /// All these fields share one type initializer. If hwa throws for any argument here, first
    /// access to any field raises a TypeInitializationException, and every later access fails the
    /// same way for the rest of the application domain's life.
    /// </summary>
    public static readonly string LookupKey01 = ResourceStrings.hwa(1626235060);
    public static readonly string LookupKey02 = ResourceStrings.hwa(1626235037);
    public static readonly string LookupKey03 = ResourceStrings.hwa(1626235235);
    public static readonly string LookupKey04 = ResourceStrings.hwa(1626235209);
    public static readonly string LookupKey05 = ResourceStrings.hwa(1626235183);
    public static readonly string LookupKey06 = ResourceStrings.hwa(1626235193);
    public static readonly string LookupKey07 = ResourceStrings.hwa(1626235137);
    public static readonly string LookupKey08 = ResourceStrings.hwa(1626235369);
    public static readonly string LookupKey09 = ResourceStrings.hwa(1626235377);
    public static readonly string LookupKey10 = ResourceStrings.hwa(1626235352);
    public static readonly string LookupKey11 = ResourceStrings.hwa(1626235327);
    public static readonly string LookupKey12 = ResourceStrings.hwa(1626235270);
    public static readonly string LookupKey13 = ResourceStrings.hwa(1626235281);
    public static readonly string LookupKey14 = ResourceStrings.hwa(1626235514);
    public static readonly string LookupKey15 = ResourceStrings.hwa(1626235459);
    public static readonly string LookupKey16 = ResourceStrings.hwa(1626235436);
    public static readonly string LookupKey17 = ResourceStrings.hwa(1626235424);
    /// <summary>
    /// Whatever hwa returns at initialization, including null, is stored unchanged and handed to
    /// every reader of the field.
    /// </summary>
    public static readonly string LookupKey18 = ResourceStrings.hwa(1626235442);
    public static readonly string LookupKey19 = ResourceStrings.hwa(1626235392);
    public static readonly string LookupKey20 = ResourceStrings.hwa(1626235408);
    public static readonly string LookupKey21 = ResourceStrings.hwa(1626235647);
    public static readonly string LookupKey22 = ResourceStrings.hwa(1626235597);
    public static readonly string LookupKey23 = ResourceStrings.hwa(1626235584);
    public static readonly string LookupKey24 = ResourceStrings.hwa(1626235562);
    public static readonly string LookupKey25 = ResourceStrings.hwa(1626235574);
    public static readonly string LookupKey26 = ResourceStrings.hwa(1626235524);
    public static readonly string LookupKey27 = ResourceStrings.hwa(1626235537);
    public static readonly string LookupKey28 = ResourceStrings.hwa(1626235744);
    public static readonly string LookupKey29 = ResourceStrings.hwa(1626235723);
    public static readonly string LookupKey30 = ResourceStrings.hwa(1626235736);
    public static readonly string LookupKey31 = ResourceStrings.hwa(1626235684);
    public static readonly string LookupKey32 = ResourceStrings.hwa(1626235698);
    public static readonly string LookupKey33 = ResourceStrings.hwa(1626235649);
    public static readonly string LookupKey34 = ResourceStrings.hwa(1626235884);
    public static readonly string LookupKey35 = ResourceStrings.hwa(1626235894);
    /// <summary>
    /// A new key added below becomes one more hwa call made during type initialization, before any
    /// field can be read.
    /// </summary>
    public static readonly string LookupKey36 = ResourceStrings.hwa(1626235841);
}
