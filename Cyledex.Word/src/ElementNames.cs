/*
 * Defines a fixed table of XName values, all in one shared namespace, for matching LINQ to XML
 * elements and attributes. Each local name comes from StringDecoder.DecodeString with a fixed
 * integer key and is joined to the namespace by a static field initializer. All the decoding
 * therefore runs once, when the class is initialized, before any single name is read. XName
 * instances are atomized, so each field equals any other XName built from the same namespace and
 * local name, and code can compare names with == instead of comparing strings.
 */
using System.Xml.Schema;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

/// <summary>
/// If StringDecoder.DecodeString throws for any one key, type initialization fails. Every later
/// access to any member of this class then throws TypeInitializationException, including members
/// whose own keys decode without error.
/// </summary>
internal static class ElementNames
{
    /// <summary>
    /// Must stay above every name field. Static initializers run in textual order, so a name
    /// declared before this field would read it while it is still null.
    /// </summary>
    public static XNamespace ElementNamespace = StringDecoder.DecodeString(1680030038);
    /// <summary>
    /// XNamespace's + operator returns the atomized XName for the namespace and local-name pair.
    /// The 102 name fields, from here through the end of the class, each use a different key, and
    /// none of them reuses the namespace key 1680030038.
    /// </summary>
    public static XName ElementNameSo = ElementNamespace + StringDecoder.DecodeString(1680069701);
    /// <summary>
    /// Field order follows the two-letter suffixes, not the keys. For example, Sp uses 1680054849
    /// but Sq uses 1680070067. Reordering fields or keys therefore changes nothing except which
    /// decoded name a field holds.
    /// </summary>
    public static XName ElementNameSp = ElementNamespace + StringDecoder.DecodeString(1680054849);
    public static XName ElementNameSq = ElementNamespace + StringDecoder.DecodeString(1680070067);
    public static XName ElementNameSr = ElementNamespace + StringDecoder.DecodeString(1680067326);
    public static XName ElementNameSs = ElementNamespace + StringDecoder.DecodeString(1680029971);
    public static XName ElementNameSt = ElementNamespace + StringDecoder.DecodeString(1680055233);
    public static XName ElementNameSu = ElementNamespace + StringDecoder.DecodeString(1680055244);
    public static XName ElementNameSv = ElementNamespace + StringDecoder.DecodeString(1680067112);
    public static XName ElementNameSw = ElementNamespace + StringDecoder.DecodeString(1680055134);
    public static XName ElementNameSx = ElementNamespace + StringDecoder.DecodeString(1680067568);
    public static XName ElementNameSy = ElementNamespace + StringDecoder.DecodeString(1680029983);
    public static XName ElementNameSz = ElementNamespace + StringDecoder.DecodeString(1680075832);
    /// <summary>
    /// Like every other name here, this is initialized in the same pass as its neighbours. Reading
    /// it cannot cause a decode of its own key after the class is already initialized.
    /// </summary>
    public static XName ElementNameTa = ElementNamespace + StringDecoder.DecodeString(1680031468);
    public static XName ElementNameTb = ElementNamespace + StringDecoder.DecodeString(1680067480);
    public static XName ElementNameTc = ElementNamespace + StringDecoder.DecodeString(1680031425);
    public static XName ElementNameTd = ElementNamespace + StringDecoder.DecodeString(1680031441);
    public static XName ElementNameTe = ElementNamespace + StringDecoder.DecodeString(1680031398);
    public static XName ElementNameTf = ElementNamespace + StringDecoder.DecodeString(1680031419);
    public static XName ElementNameTg = ElementNamespace + StringDecoder.DecodeString(1680054380);
    public static XName ElementNameTh = ElementNamespace + StringDecoder.DecodeString(1680066799);
    public static XName ElementNameTi = ElementNamespace + StringDecoder.DecodeString(1680031373);
    public static XName ElementNameTj = ElementNamespace + StringDecoder.DecodeString(1680051657);
    public static XName ElementNameTk = ElementNamespace + StringDecoder.DecodeString(1680031331);
    public static XName ElementNameTl = ElementNamespace + StringDecoder.DecodeString(1680068282);
    public static XName ElementNameTm = ElementNamespace + StringDecoder.DecodeString(1680031297);
    public static XName ElementNameTn = ElementNamespace + StringDecoder.DecodeString(1680031309);
    public static XName ElementNameTo = ElementNamespace + StringDecoder.DecodeString(1680031320);
    public static XName ElementNameTp = ElementNamespace + StringDecoder.DecodeString(1680068503);
    public static XName ElementNameTq = ElementNamespace + StringDecoder.DecodeString(1680068404);
    public static XName ElementNameTr = ElementNamespace + StringDecoder.DecodeString(1680031284);
    public static XName ElementNameTs = ElementNamespace + StringDecoder.DecodeString(1680054615);
    public static XName ElementNameTt = ElementNamespace + StringDecoder.DecodeString(1680067826);
    public static XName ElementNameTu = ElementNamespace + StringDecoder.DecodeString(1680031241);
    public static XName ElementNameTv = ElementNamespace + StringDecoder.DecodeString(1680056054);
    public static XName ElementNameTw = ElementNamespace + StringDecoder.DecodeString(1680055999);
    public static XName ElementNameTx = ElementNamespace + StringDecoder.DecodeString(1680055880);
    public static XName ElementNameTy = ElementNamespace + StringDecoder.DecodeString(1680055893);
    public static XName ElementNameTz = ElementNamespace + StringDecoder.DecodeString(1680056279);
    public static XName ElementNameUa = ElementNamespace + StringDecoder.DecodeString(1680056286);
    public static XName ElementNameUb = ElementNamespace + StringDecoder.DecodeString(1680053325);
    public static XName ElementNameUc = ElementNamespace + StringDecoder.DecodeString(1680056162);
    public static XName ElementNameUd = ElementNamespace + StringDecoder.DecodeString(1680065159);
    public static XName ElementNameUe = ElementNamespace + StringDecoder.DecodeString(1680065439);
    public static XName ElementNameUf = ElementNamespace + StringDecoder.DecodeString(1680065382);
    public static XName ElementNameUg = ElementNamespace + StringDecoder.DecodeString(1680065393);
    public static XName ElementNameUh = ElementNamespace + StringDecoder.DecodeString(1680065312);
    public static XName ElementNameUi = ElementNamespace + StringDecoder.DecodeString(1680031255);
    public static XName ElementNameUj = ElementNamespace + StringDecoder.DecodeString(1680056105);
    public static XName ElementNameUk = ElementNamespace + StringDecoder.DecodeString(1680057301);
    public static XName ElementNameUl = ElementNamespace + StringDecoder.DecodeString(1680056118);
    public static XName ElementNameUm = ElementNamespace + StringDecoder.DecodeString(1680064999);
    public static XName ElementNameUn = ElementNamespace + StringDecoder.DecodeString(1680055478);
    public static XName ElementNameUo = ElementNamespace + StringDecoder.DecodeString(1680055429);
    public static XName ElementNameUp = ElementNamespace + StringDecoder.DecodeString(1680055790);
    public static XName ElementNameUq = ElementNamespace + StringDecoder.DecodeString(1680055769);
    public static XName ElementNameUr = ElementNamespace + StringDecoder.DecodeString(1680031719);
    public static XName ElementNameUs = ElementNamespace + StringDecoder.DecodeString(1680031733);
    public static XName ElementNameUt = ElementNamespace + StringDecoder.DecodeString(1680031684);
    public static XName ElementNameUu = ElementNamespace + StringDecoder.DecodeString(1680031706);
    public static XName ElementNameUv = ElementNamespace + StringDecoder.DecodeString(1680055608);
    public static XName ElementNameUw = ElementNamespace + StringDecoder.DecodeString(1680052987);
    public static XName ElementNameUx = ElementNamespace + StringDecoder.DecodeString(1680031657);
    public static XName ElementNameUy = ElementNamespace + StringDecoder.DecodeString(1680065612);
    public static XName ElementNameUz = ElementNamespace + StringDecoder.DecodeString(1680052957);
    public static XName ElementNameVa = ElementNamespace + StringDecoder.DecodeString(1680065625);
    /// <summary>
    /// The key 1680052885 is also used by ExtensionNames.ExtensionNameAgo, so both fields share a
    /// local name. The two XNames are equal only if ElementNamespace and ExtensionNamespace resolve
    /// to the same namespace.
    /// </summary>
    public static XName ElementNameVb = ElementNamespace + StringDecoder.DecodeString(1680052885);
    public static XName ElementNameVc = ElementNamespace + StringDecoder.DecodeString(1680056360);
    public static XName ElementNameVd = ElementNamespace + StringDecoder.DecodeString(1680052838);
    public static XName ElementNameVe = ElementNamespace + StringDecoder.DecodeString(1680065852);
    public static XName ElementNameVf = ElementNamespace + StringDecoder.DecodeString(1680065812);
    public static XName ElementNameVg = ElementNamespace + StringDecoder.DecodeString(1680052804);
    public static XName ElementNameVh = ElementNamespace + StringDecoder.DecodeString(1680052814);
    public static XName ElementNameVi = ElementNamespace + StringDecoder.DecodeString(1680079475);
    public static XName ElementNameVj = ElementNamespace + StringDecoder.DecodeString(1680052772);
    public static XName ElementNameVk = ElementNamespace + StringDecoder.DecodeString(1680052787);
    public static XName ElementNameVl = ElementNamespace + StringDecoder.DecodeString(1680079485);
    public static XName ElementNameVm = ElementNamespace + StringDecoder.DecodeString(1680052798);
    public static XName ElementNameVn = ElementNamespace + StringDecoder.DecodeString(1680052748);
    public static XName ElementNameVo = ElementNamespace + StringDecoder.DecodeString(1680053229);
    public static XName ElementNameVp = ElementNamespace + StringDecoder.DecodeString(1680079853);
    public static XName ElementNameVq = ElementNamespace + StringDecoder.DecodeString(1680053190);
    public static XName ElementNameVr = ElementNamespace + StringDecoder.DecodeString(1680053076);
    public static XName ElementNameVs = ElementNamespace + StringDecoder.DecodeString(1680078942);
    public static XName ElementNameVt = ElementNamespace + StringDecoder.DecodeString(1680031671);
    public static XName ElementNameVu = ElementNamespace + StringDecoder.DecodeString(1680031619);
    public static XName ElementNameVv = ElementNamespace + StringDecoder.DecodeString(1680031632);
    public static XName ElementNameVw = ElementNamespace + StringDecoder.DecodeString(1680053000);
    public static XName ElementNameVx = ElementNamespace + StringDecoder.DecodeString(1680053011);
    public static XName ElementNameVy = ElementNamespace + StringDecoder.DecodeString(1680052457);
    public static XName ElementNameVz = ElementNamespace + StringDecoder.DecodeString(1680031588);
    /// <summary>
    /// Lookups such as element.Element(name) match only when the node's namespace equals
    /// ElementNamespace. A node with the same local name in another namespace, or in no namespace,
    /// is not found through these fields.
    /// </summary>
    public static XName ElementNameWa = ElementNamespace + StringDecoder.DecodeString(1680031605);
    public static XName ElementNameWb = ElementNamespace + StringDecoder.DecodeString(1680031552);
    public static XName ElementNameWc = ElementNamespace + StringDecoder.DecodeString(1680052409);
    public static XName ElementNameWd = ElementNamespace + StringDecoder.DecodeString(1680031570);
    public static XName ElementNameWe = ElementNamespace + StringDecoder.DecodeString(1680052125);
    public static XName ElementNameWf = ElementNamespace + StringDecoder.DecodeString(1680052049);
    public static XName ElementNameWg = ElementNamespace + StringDecoder.DecodeString(1680031529);
    public static XName ElementNameWh = ElementNamespace + StringDecoder.DecodeString(1680031542);
    public static XName ElementNameWi = ElementNamespace + StringDecoder.DecodeString(1680031495);
    public static XName ElementNameWj = ElementNamespace + StringDecoder.DecodeString(1680031509);
    public static XName ElementNameWk = ElementNamespace + StringDecoder.DecodeString(1680030949);
    /// <summary>
    /// This is the last field. A name added after it still runs after ElementNamespace is set, so
    /// appending keeps the order rule stated above.
    /// </summary>
    public static XName ElementNameWl = ElementNamespace + StringDecoder.DecodeString(1680052341);
}
