/*
 * Builds a second table of XName values, all in ExtensionNamespace, in the same way as
 * ElementNames. Each local name is decoded by StringDecoder.DecodeString from an integer key and
 * combined with the namespace during static initialization. Apart from the shared decoder, the
 * class does not depend on ElementNames: its own initialization decodes key 1680079961 for its
 * namespace. Because XName is atomized, callers can test a node's Name against these fields with
 * ==, and a match requires both the namespace and the local name to agree.
 */
using System.Xml.Schema;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

/// <summary>
/// A decode failure for any key here makes this whole class throw TypeInitializationException on
/// every later access. That failure is separate from whether ElementNames initialized successfully.
/// </summary>
internal static class ExtensionNames
{
    /// <summary>
    /// Must be declared before every ExtensionName field. Static initializers run top to bottom,
    /// and a name above this line would combine with a namespace that is still null.
    /// </summary>
    public static XNamespace ExtensionNamespace = StringDecoder.DecodeString(1680079961);
    /// <summary>
    /// There are 84 name fields, from here through the end of the class. Most keys fall between
    /// 1680076817 and 1680080376, but Afq, Afv, Ago, Ahi and Ahm use keys well outside that range.
    /// Key order and field order are not linked.
    /// </summary>
    public static XName ExtensionNameAeh = ExtensionNamespace + StringDecoder.DecodeString(1680079879);
    public static XName ExtensionNameAei = ExtensionNamespace + StringDecoder.DecodeString(1680079897);
    public static XName ExtensionNameAej = ExtensionNamespace + StringDecoder.DecodeString(1680080362);
    public static XName ExtensionNameAek = ExtensionNamespace + StringDecoder.DecodeString(1680080376);
    public static XName ExtensionNameAel = ExtensionNamespace + StringDecoder.DecodeString(1680080336);
    public static XName ExtensionNameAem = ExtensionNamespace + StringDecoder.DecodeString(1680080294);
    public static XName ExtensionNameAen = ExtensionNamespace + StringDecoder.DecodeString(1680080319);
    public static XName ExtensionNameAeo = ExtensionNamespace + StringDecoder.DecodeString(1680080274);
    public static XName ExtensionNameAep = ExtensionNamespace + StringDecoder.DecodeString(1680080225);
    public static XName ExtensionNameAeq = ExtensionNamespace + StringDecoder.DecodeString(1680080236);
    public static XName ExtensionNameAer = ExtensionNamespace + StringDecoder.DecodeString(1680080251);
    public static XName ExtensionNameAes = ExtensionNamespace + StringDecoder.DecodeString(1680080198);
    public static XName ExtensionNameAet = ExtensionNamespace + StringDecoder.DecodeString(1680080215);
    public static XName ExtensionNameAeu = ExtensionNamespace + StringDecoder.DecodeString(1680080162);
    public static XName ExtensionNameAev = ExtensionNamespace + StringDecoder.DecodeString(1680080176);
    public static XName ExtensionNameAew = ExtensionNamespace + StringDecoder.DecodeString(1680080189);
    public static XName ExtensionNameAex = ExtensionNamespace + StringDecoder.DecodeString(1680080138);
    public static XName ExtensionNameAey = ExtensionNamespace + StringDecoder.DecodeString(1680080157);
    public static XName ExtensionNameAez = ExtensionNamespace + StringDecoder.DecodeString(1680077549);
    public static XName ExtensionNameAfa = ExtensionNamespace + StringDecoder.DecodeString(1680077562);
    public static XName ExtensionNameAfb = ExtensionNamespace + StringDecoder.DecodeString(1680077513);
    public static XName ExtensionNameAfc = ExtensionNamespace + StringDecoder.DecodeString(1680077527);
    public static XName ExtensionNameAfd = ExtensionNamespace + StringDecoder.DecodeString(1680077483);
    public static XName ExtensionNameAfe = ExtensionNamespace + StringDecoder.DecodeString(1680077501);
    public static XName ExtensionNameAff = ExtensionNamespace + StringDecoder.DecodeString(1680077457);
    public static XName ExtensionNameAfg = ExtensionNamespace + StringDecoder.DecodeString(1680077411);
    public static XName ExtensionNameAfh = ExtensionNamespace + StringDecoder.DecodeString(1680077432);
    public static XName ExtensionNameAfi = ExtensionNamespace + StringDecoder.DecodeString(1680077384);
    public static XName ExtensionNameAfj = ExtensionNamespace + StringDecoder.DecodeString(1680077405);
    public static XName ExtensionNameAfk = ExtensionNamespace + StringDecoder.DecodeString(1680077359);
    public static XName ExtensionNameAfl = ExtensionNamespace + StringDecoder.DecodeString(1680077373);
    public static XName ExtensionNameAfm = ExtensionNamespace + StringDecoder.DecodeString(1680077333);
    public static XName ExtensionNameAfn = ExtensionNamespace + StringDecoder.DecodeString(1680077793);
    public static XName ExtensionNameAfo = ExtensionNamespace + StringDecoder.DecodeString(1680077809);
    public static XName ExtensionNameAfp = ExtensionNamespace + StringDecoder.DecodeString(1680077763);
    /// <summary>
    /// Its key, 1680067802, lies outside the range most keys in this class use. The field is still
    /// built the same way as its neighbours, so its local name depends only on what that key
    /// decodes to.
    /// </summary>
    public static XName ExtensionNameAfq = ExtensionNamespace + StringDecoder.DecodeString(1680067802);
    public static XName ExtensionNameAfr = ExtensionNamespace + StringDecoder.DecodeString(1680077778);
    public static XName ExtensionNameAfs = ExtensionNamespace + StringDecoder.DecodeString(1680077730);
    public static XName ExtensionNameAft = ExtensionNamespace + StringDecoder.DecodeString(1680077744);
    public static XName ExtensionNameAfu = ExtensionNamespace + StringDecoder.DecodeString(1680077755);
    public static XName ExtensionNameAfv = ExtensionNamespace + StringDecoder.DecodeString(1680065192);
    public static XName ExtensionNameAfw = ExtensionNamespace + StringDecoder.DecodeString(1680077705);
    public static XName ExtensionNameAfx = ExtensionNamespace + StringDecoder.DecodeString(1680077721);
    public static XName ExtensionNameAfy = ExtensionNamespace + StringDecoder.DecodeString(1680077669);
    public static XName ExtensionNameAfz = ExtensionNamespace + StringDecoder.DecodeString(1680077681);
    public static XName ExtensionNameAga = ExtensionNamespace + StringDecoder.DecodeString(1680077693);
    public static XName ExtensionNameAgb = ExtensionNamespace + StringDecoder.DecodeString(1680077639);
    public static XName ExtensionNameAgc = ExtensionNamespace + StringDecoder.DecodeString(1680077655);
    public static XName ExtensionNameAgd = ExtensionNamespace + StringDecoder.DecodeString(1680077600);
    public static XName ExtensionNameAge = ExtensionNamespace + StringDecoder.DecodeString(1680077617);
    public static XName ExtensionNameAgf = ExtensionNamespace + StringDecoder.DecodeString(1680077626);
    public static XName ExtensionNameAgg = ExtensionNamespace + StringDecoder.DecodeString(1680077580);
    public static XName ExtensionNameAgh = ExtensionNamespace + StringDecoder.DecodeString(1680077595);
    public static XName ExtensionNameAgi = ExtensionNamespace + StringDecoder.DecodeString(1680077029);
    public static XName ExtensionNameAgj = ExtensionNamespace + StringDecoder.DecodeString(1680077043);
    public static XName ExtensionNameAgk = ExtensionNamespace + StringDecoder.DecodeString(1680076995);
    public static XName ExtensionNameAgl = ExtensionNamespace + StringDecoder.DecodeString(1680077004);
    public static XName ExtensionNameAgm = ExtensionNamespace + StringDecoder.DecodeString(1680077021);
    public static XName ExtensionNameAgn = ExtensionNamespace + StringDecoder.DecodeString(1680076976);
    /// <summary>
    /// It shares key 1680052885 with ElementNames.ElementNameVb, so the two local names are
    /// identical. The two XNames are still different values whenever the two namespaces differ.
    /// </summary>
    public static XName ExtensionNameAgo = ExtensionNamespace + StringDecoder.DecodeString(1680052885);
    public static XName ExtensionNameAgp = ExtensionNamespace + StringDecoder.DecodeString(1680076988);
    public static XName ExtensionNameAgq = ExtensionNamespace + StringDecoder.DecodeString(1680076940);
    public static XName ExtensionNameAgr = ExtensionNamespace + StringDecoder.DecodeString(1680076897);
    public static XName ExtensionNameAgs = ExtensionNamespace + StringDecoder.DecodeString(1680076907);
    public static XName ExtensionNameAgt = ExtensionNamespace + StringDecoder.DecodeString(1680076927);
    public static XName ExtensionNameAgu = ExtensionNamespace + StringDecoder.DecodeString(1680076875);
    public static XName ExtensionNameAgv = ExtensionNamespace + StringDecoder.DecodeString(1680076887);
    public static XName ExtensionNameAgw = ExtensionNamespace + StringDecoder.DecodeString(1680076843);
    public static XName ExtensionNameAgx = ExtensionNamespace + StringDecoder.DecodeString(1680076861);
    public static XName ExtensionNameAgy = ExtensionNamespace + StringDecoder.DecodeString(1680076817);
    public static XName ExtensionNameAgz = ExtensionNamespace + StringDecoder.DecodeString(1680077283);
    /// <summary>
    /// Although its suffix comes late in the sequence, its key, 1680079003, falls inside the main
    /// range. Suffix position does not predict a key's size.
    /// </summary>
    public static XName ExtensionNameAha = ExtensionNamespace + StringDecoder.DecodeString(1680079003);
    public static XName ExtensionNameAhb = ExtensionNamespace + StringDecoder.DecodeString(1680077292);
    public static XName ExtensionNameAhc = ExtensionNamespace + StringDecoder.DecodeString(1680077302);
    public static XName ExtensionNameAhd = ExtensionNamespace + StringDecoder.DecodeString(1680077260);
    public static XName ExtensionNameAhe = ExtensionNamespace + StringDecoder.DecodeString(1680077221);
    public static XName ExtensionNameAhf = ExtensionNamespace + StringDecoder.DecodeString(1680077246);
    public static XName ExtensionNameAhg = ExtensionNamespace + StringDecoder.DecodeString(1680077200);
    public static XName ExtensionNameAhh = ExtensionNamespace + StringDecoder.DecodeString(1680077158);
    public static XName ExtensionNameAhi = ExtensionNamespace + StringDecoder.DecodeString(1680051727);
    public static XName ExtensionNameAhj = ExtensionNamespace + StringDecoder.DecodeString(1680077183);
    public static XName ExtensionNameAhk = ExtensionNamespace + StringDecoder.DecodeString(1680077129);
    public static XName ExtensionNameAhl = ExtensionNamespace + StringDecoder.DecodeString(1680077145);
    /// <summary>
    /// This is the last field. Appending new names after it keeps them initialized after
    /// ExtensionNamespace, the same ordering rule that every earlier field relies on.
    /// </summary>
    public static XName ExtensionNameAhm = ExtensionNamespace + StringDecoder.DecodeString(1680052117);
}
