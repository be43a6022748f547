/// <summary>
/// Builds five XML names that share one namespace, each joined from strings read through
/// ResourceStrings.hwa.
/// </summary>
internal static class ApiXmlNames {
    /// <summary>
    /// Declared first because static initializers run in textual order, and the names below read
    /// this field.
    /// </summary>
    public static System.Xml.Linq.XNamespace ApiNamespace = (System.Xml.Linq.XNamespace)ResourceStrings.hwa(1626300420);
    public static System.Xml.Linq.XName FirstName = ApiNamespace + ResourceStrings.hwa(1626300610);
    public static System.Xml.Linq.XName SecondName = ApiNamespace + ResourceStrings.hwa(1626300587);
    public static System.Xml.Linq.XName ThirdName = ApiNamespace + ResourceStrings.hwa(1626300606);
    public static System.Xml.Linq.XName FourthName = ApiNamespace + ResourceStrings.hwa(1626300559);
    public static System.Xml.Linq.XName FifthName = ApiNamespace + ResourceStrings.hwa(1626300575);
}
