namespace Cyledex.ClrTypeSystem.Metadata
{
    /// <summary>
    /// Lists the kinds of CLR type a TypeInfo can describe, numbered from 1.
    /// </summary>
    public enum TypeKind
    {
        Class = 1,
        Structure = 2,
        Interface = 3,
        Delegate = 4,
        Enum = 5
    }
}
