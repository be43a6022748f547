/*
 * Converts between plain text and HTML character entities, and applies that conversion across an
 * HTML node tree. The static constructor fills two mirrored tables, one from entity name to code
 * point and one from code point to name, and sets the longest entity body the decoder will buffer.
 * DecodeHtml walks its input one character at a time with a two-state machine and turns "&name;"
 * and "&#n;" sequences back into characters. EncodeString goes the other way, and EncodeNonAscii,
 * EncodeNonAsciiNamed and EncodeNode are thin entry points over it. Both tables are shared static
 * state that the two public getters hand out directly.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class EntityCodec {
    /// <summary>
    /// Upper bound on the characters buffered after '&amp;' before DecodeHtml gives up on an
    /// entity. It must be at least as long as the longest name in the tables plus room for numeric
    /// forms, or valid entities would be flushed as literal text. "thetasym" is 8 characters and
    /// "#x20AC" is 6, so 9 covers both.
    /// </summary>
    static readonly int MaxEntityLength;
    /// <summary>
    /// Code point to entity name, used by EncodeString. Each code point has exactly one name,
    /// because Dictionary.Add throws on a duplicate key.
    /// </summary>
    static Dictionary<int, string> codePointToName;
    /// <summary>
    /// Entity name to code point, used by DecodeHtml. Keys use the default case-sensitive comparer,
    /// so "Eacute" and "eacute" are separate entries and "AMP" is not found.
    /// </summary>
    static Dictionary<string, int> nameToCodePoint;

    /// <summary>
    /// Decoder state. Text copies characters through, and Entity collects the characters after an
    /// '&amp;' until ';', another '&amp;' or the length limit ends them.
    /// </summary>
    enum ParseState {
        Text,
        Entity
    }

    /// <summary>
    /// Builds both tables in lockstep. A name or code point added twice makes Add throw, which
    /// fails type initialization and makes every later use of the class throw. Any new entry
    /// therefore needs a matching pair of Add calls with unique keys.
    /// </summary>
    static EntityCodec() {
        codePointToName = new Dictionary<int, string>();
        nameToCodePoint = new Dictionary<string, int>();
        nameToCodePoint.Add("nbsp", 160);
        codePointToName.Add(160, "nbsp");
        nameToCodePoint.Add("iexcl", 161);
        codePointToName.Add(161, "iexcl");
        nameToCodePoint.Add("cent", 162);
        codePointToName.Add(162, "cent");
        nameToCodePoint.Add("pound", 163);
        codePointToName.Add(163, "pound");
        nameToCodePoint.Add("curren", 164);
        codePointToName.Add(164, "curren");
        nameToCodePoint.Add("yen", 165);
        codePointToName.Add(165, "yen");
        nameToCodePoint.Add("brvbar", 166);
        codePointToName.Add(166, "brvbar");
        nameToCodePoint.Add("sect", 167);
        codePointToName.Add(167, "sect");
        nameToCodePoint.Add("uml", 168);
        codePointToName.Add(168, "uml");
        nameToCodePoint.Add("copy", 169);
        codePointToName.Add(169, "copy");
        nameToCodePoint.Add("ordf", 170);
        codePointToName.Add(170, "ordf");
        nameToCodePoint.Add("laquo", 171);
        codePointToName.Add(171, "laquo");
        nameToCodePoint.Add("not", 172);
        codePointToName.Add(172, "not");
        nameToCodePoint.Add("shy", 173);
        codePointToName.Add(173, "shy");
        nameToCodePoint.Add("reg", 174);
        codePointToName.Add(174, "reg");
        nameToCodePoint.Add("macr", 175);
        codePointToName.Add(175, "macr");
        nameToCodePoint.Add("deg", 176);
        codePointToName.Add(176, "deg");
        nameToCodePoint.Add("plusmn", 177);
        codePointToName.Add(177, "plusmn");
        nameToCodePoint.Add("sup2", 178);
        codePointToName.Add(178, "sup2");
        nameToCodePoint.Add("sup3", 179);
        codePointToName.Add(179, "sup3");
        nameToCodePoint.Add("acute", 180);
        codePointToName.Add(180, "acute");
        nameToCodePoint.Add("micro", 181);
        codePointToName.Add(181, "micro");
        nameToCodePoint.Add("para", 182);
        codePointToName.Add(182, "para");
        nameToCodePoint.Add("middot", 183);
        codePointToName.Add(183, "middot");
        nameToCodePoint.Add("cedil", 184);
        codePointToName.Add(184, "cedil");
        nameToCodePoint.Add("sup1", 185);
        codePointToName.Add(185, "sup1");
        nameToCodePoint.Add("ordm", 186);
        codePointToName.Add(186, "ordm");
        nameToCodePoint.Add("raquo", 187);
        codePointToName.Add(187, "raquo");
        nameToCodePoint.Add("frac14", 188);
        codePointToName.Add(188, "frac14");
        nameToCodePoint.Add("frac12", 189);
        codePointToName.Add(189, "frac12");
        nameToCodePoint.Add("frac34", 190);
        codePointToName.Add(190, "frac34");
        nameToCodePoint.Add("iquest", 191);
        codePointToName.Add(191, "iquest");
        nameToCodePoint.Add("Agrave", 192);
        codePointToName.Add(192, "Agrave");
        nameToCodePoint.Add("Aacute", 193);
        codePointToName.Add(193, "Aacute");
        nameToCodePoint.Add("Acirc", 194);
        codePointToName.Add(194, "Acirc");
        nameToCodePoint.Add("Atilde", 195);
        codePointToName.Add(195, "Atilde");
        nameToCodePoint.Add("Auml", 196);
        codePointToName.Add(196, "Auml");
        nameToCodePoint.Add("Aring", 197);
        codePointToName.Add(197, "Aring");
        nameToCodePoint.Add("AElig", 198);
        codePointToName.Add(198, "AElig");
        nameToCodePoint.Add("Ccedil", 199);
        codePointToName.Add(199, "Ccedil");
        nameToCodePoint.Add("Egrave", 200);
        codePointToName.Add(200, "Egrave");
        nameToCodePoint.Add("Eacute", 201);
        codePointToName.Add(201, "Eacute");
        nameToCodePoint.Add("Ecirc", 202);
        codePointToName.Add(202, "Ecirc");
        nameToCodePoint.Add("Euml", 203);
        codePointToName.Add(203, "Euml");
        nameToCodePoint.Add("Igrave", 204);
        codePointToName.Add(204, "Igrave");
        nameToCodePoint.Add("Iacute", 205);
        codePointToName.Add(205, "Iacute");
        nameToCodePoint.Add("Icirc", 206);
        codePointToName.Add(206, "Icirc");
        nameToCodePoint.Add("Iuml", 207);
        codePointToName.Add(207, "Iuml");
        nameToCodePoint.Add("ETH", 208);
        codePointToName.Add(208, "ETH");
        nameToCodePoint.Add("Ntilde", 209);
        codePointToName.Add(209, "Ntilde");
        nameToCodePoint.Add("Ograve", 210);
        codePointToName.Add(210, "Ograve");
        nameToCodePoint.Add("Oacute", 211);
        codePointToName.Add(211, "Oacute");
        nameToCodePoint.Add("Ocirc", 212);
        codePointToName.Add(212, "Ocirc");
        nameToCodePoint.Add("Otilde", 213);
        codePointToName.Add(213, "Otilde");
        nameToCodePoint.Add("Ouml", 214);
        codePointToName.Add(214, "Ouml");
        nameToCodePoint.Add("times", 215);
        codePointToName.Add(215, "times");
        nameToCodePoint.Add("Oslash", 216);
        codePointToName.Add(216, "Oslash");
        nameToCodePoint.Add("Ugrave", 217);
        codePointToName.Add(217, "Ugrave");
        nameToCodePoint.Add("Uacute", 218);
        codePointToName.Add(218, "Uacute");
        nameToCodePoint.Add("Ucirc", 219);
        codePointToName.Add(219, "Ucirc");
        nameToCodePoint.Add("Uuml", 220);
        codePointToName.Add(220, "Uuml");
        nameToCodePoint.Add("Yacute", 221);
        codePointToName.Add(221, "Yacute");
        nameToCodePoint.Add("THORN", 222);
        codePointToName.Add(222, "THORN");
        nameToCodePoint.Add("szlig", 223);
        codePointToName.Add(223, "szlig");
        nameToCodePoint.Add("agrave", 224);
        codePointToName.Add(224, "agrave");
        nameToCodePoint.Add("aacute", 225);
        codePointToName.Add(225, "aacute");
        nameToCodePoint.Add("acirc", 226);
        codePointToName.Add(226, "acirc");
        nameToCodePoint.Add("atilde", 227);
        codePointToName.Add(227, "atilde");
        nameToCodePoint.Add("auml", 228);
        codePointToName.Add(228, "auml");
        nameToCodePoint.Add("aring", 229);
        codePointToName.Add(229, "aring");
        nameToCodePoint.Add("aelig", 230);
        codePointToName.Add(230, "aelig");
        nameToCodePoint.Add("ccedil", 231);
        codePointToName.Add(231, "ccedil");
        nameToCodePoint.Add("egrave", 232);
        codePointToName.Add(232, "egrave");
        nameToCodePoint.Add("eacute", 233);
        codePointToName.Add(233, "eacute");
        nameToCodePoint.Add("ecirc", 234);
        codePointToName.Add(234, "ecirc");
        nameToCodePoint.Add("euml", 235);
        codePointToName.Add(235, "euml");
        nameToCodePoint.Add("igrave", 236);
        codePointToName.Add(236, "igrave");
        nameToCodePoint.Add("iacute", 237);
        codePointToName.Add(237, "iacute");
        nameToCodePoint.Add("icirc", 238);
        codePointToName.Add(238, "icirc");
        nameToCodePoint.Add("iuml", 239);
        codePointToName.Add(239, "iuml");
        nameToCodePoint.Add("eth", 240);
        codePointToName.Add(240, "eth");
        nameToCodePoint.Add("ntilde", 241);
        codePointToName.Add(241, "ntilde");
        nameToCodePoint.Add("ograve", 242);
        codePointToName.Add(242, "ograve");
        nameToCodePoint.Add("oacute", 243);
        codePointToName.Add(243, "oacute");
        nameToCodePoint.Add("ocirc", 244);
        codePointToName.Add(244, "ocirc");
        nameToCodePoint.Add("otilde", 245);
        codePointToName.Add(245, "otilde");
        nameToCodePoint.Add("ouml", 246);
        codePointToName.Add(246, "ouml");
        nameToCodePoint.Add("divide", 247);
        codePointToName.Add(247, "divide");
        nameToCodePoint.Add("oslash", 248);
        codePointToName.Add(248, "oslash");
        nameToCodePoint.Add("ugrave", 249);
        codePointToName.Add(249, "ugrave");
        nameToCodePoint.Add("uacute", 250);
        codePointToName.Add(250, "uacute");
        nameToCodePoint.Add("ucirc", 251);
        codePointToName.Add(251, "ucirc");
        nameToCodePoint.Add("uuml", 252);
        codePointToName.Add(252, "uuml");
        nameToCodePoint.Add("yacute", 253);
        codePointToName.Add(253, "yacute");
        nameToCodePoint.Add("thorn", 254);
        codePointToName.Add(254, "thorn");
        nameToCodePoint.Add("yuml", 255);
        codePointToName.Add(255, "yuml");
        nameToCodePoint.Add("fnof", 402);
        codePointToName.Add(402, "fnof");
        nameToCodePoint.Add("Alpha", 913);
        codePointToName.Add(913, "Alpha");
        nameToCodePoint.Add("Beta", 914);
        codePointToName.Add(914, "Beta");
        nameToCodePoint.Add("Gamma", 915);
        codePointToName.Add(915, "Gamma");
        nameToCodePoint.Add("Delta", 916);
        codePointToName.Add(916, "Delta");
        nameToCodePoint.Add("Epsilon", 917);
        codePointToName.Add(917, "Epsilon");
        nameToCodePoint.Add("Zeta", 918);
        codePointToName.Add(918, "Zeta");
        nameToCodePoint.Add("Eta", 919);
        codePointToName.Add(919, "Eta");
        nameToCodePoint.Add("Theta", 920);
        codePointToName.Add(920, "Theta");
        nameToCodePoint.Add("Iota", 921);
        codePointToName.Add(921, "Iota");
        nameToCodePoint.Add("Kappa", 922);
        codePointToName.Add(922, "Kappa");
        nameToCodePoint.Add("Lambda", 923);
        codePointToName.Add(923, "Lambda");
        nameToCodePoint.Add("Mu", 924);
        codePointToName.Add(924, "Mu");
        nameToCodePoint.Add("Nu", 925);
        codePointToName.Add(925, "Nu");
        nameToCodePoint.Add("Xi", 926);
        codePointToName.Add(926, "Xi");
        nameToCodePoint.Add("Omicron", 927);
        codePointToName.Add(927, "Omicron");
        nameToCodePoint.Add("Pi", 928);
        codePointToName.Add(928, "Pi");
        nameToCodePoint.Add("Rho", 929);
        codePointToName.Add(929, "Rho");
        nameToCodePoint.Add("Sigma", 931);
        codePointToName.Add(931, "Sigma");
        nameToCodePoint.Add("Tau", 932);
        codePointToName.Add(932, "Tau");
        nameToCodePoint.Add("Upsilon", 933);
        codePointToName.Add(933, "Upsilon");
        nameToCodePoint.Add("Phi", 934);
        codePointToName.Add(934, "Phi");
        nameToCodePoint.Add("Chi", 935);
        codePointToName.Add(935, "Chi");
        nameToCodePoint.Add("Psi", 936);
        codePointToName.Add(936, "Psi");
        nameToCodePoint.Add("Omega", 937);
        codePointToName.Add(937, "Omega");
        nameToCodePoint.Add("alpha", 945);
        codePointToName.Add(945, "alpha");
        nameToCodePoint.Add("beta", 946);
        codePointToName.Add(946, "beta");
        nameToCodePoint.Add("gamma", 947);
        codePointToName.Add(947, "gamma");
        nameToCodePoint.Add("delta", 948);
        codePointToName.Add(948, "delta");
        nameToCodePoint.Add("epsilon", 949);
        codePointToName.Add(949, "epsilon");
        nameToCodePoint.Add("zeta", 950);
        codePointToName.Add(950, "zeta");
        nameToCodePoint.Add("eta", 951);
        codePointToName.Add(951, "eta");
        nameToCodePoint.Add("theta", 952);
        codePointToName.Add(952, "theta");
        nameToCodePoint.Add("iota", 953);
        codePointToName.Add(953, "iota");
        nameToCodePoint.Add("kappa", 954);
        codePointToName.Add(954, "kappa");
        nameToCodePoint.Add("lambda", 955);
        codePointToName.Add(955, "lambda");
        nameToCodePoint.Add("mu", 956);
        codePointToName.Add(956, "mu");
        nameToCodePoint.Add("nu", 957);
        codePointToName.Add(957, "nu");
        nameToCodePoint.Add("xi", 958);
        codePointToName.Add(958, "xi");
        nameToCodePoint.Add("omicron", 959);
        codePointToName.Add(959, "omicron");
        nameToCodePoint.Add("pi", 960);
        codePointToName.Add(960, "pi");
        nameToCodePoint.Add("rho", 961);
        codePointToName.Add(961, "rho");
        nameToCodePoint.Add("sigmaf", 962);
        codePointToName.Add(962, "sigmaf");
        nameToCodePoint.Add("sigma", 963);
        codePointToName.Add(963, "sigma");
        nameToCodePoint.Add("tau", 964);
        codePointToName.Add(964, "tau");
        nameToCodePoint.Add("upsilon", 965);
        codePointToName.Add(965, "upsilon");
        nameToCodePoint.Add("phi", 966);
        codePointToName.Add(966, "phi");
        nameToCodePoint.Add("chi", 967);
        codePointToName.Add(967, "chi");
        nameToCodePoint.Add("psi", 968);
        codePointToName.Add(968, "psi");
        nameToCodePoint.Add("omega", 969);
        codePointToName.Add(969, "omega");
        nameToCodePoint.Add("thetasym", 977);
        codePointToName.Add(977, "thetasym");
        nameToCodePoint.Add("upsih", 978);
        codePointToName.Add(978, "upsih");
        nameToCodePoint.Add("piv", 982);
        codePointToName.Add(982, "piv");
        nameToCodePoint.Add("bull", 8226);
        codePointToName.Add(8226, "bull");
        nameToCodePoint.Add("hellip", 8230);
        codePointToName.Add(8230, "hellip");
        nameToCodePoint.Add("prime", 8242);
        codePointToName.Add(8242, "prime");
        nameToCodePoint.Add("Prime", 8243);
        codePointToName.Add(8243, "Prime");
        nameToCodePoint.Add("oline", 8254);
        codePointToName.Add(8254, "oline");
        nameToCodePoint.Add("frasl", 8260);
        codePointToName.Add(8260, "frasl");
        nameToCodePoint.Add("weierp", 8472);
        codePointToName.Add(8472, "weierp");
        nameToCodePoint.Add("image", 8465);
        codePointToName.Add(8465, "image");
        nameToCodePoint.Add("real", 8476);
        codePointToName.Add(8476, "real");
        nameToCodePoint.Add("trade", 8482);
        codePointToName.Add(8482, "trade");
        nameToCodePoint.Add("alefsym", 8501);
        codePointToName.Add(8501, "alefsym");
        nameToCodePoint.Add("larr", 8592);
        codePointToName.Add(8592, "larr");
        nameToCodePoint.Add("uarr", 8593);
        codePointToName.Add(8593, "uarr");
        nameToCodePoint.Add("rarr", 8594);
        codePointToName.Add(8594, "rarr");
        nameToCodePoint.Add("darr", 8595);
        codePointToName.Add(8595, "darr");
        nameToCodePoint.Add("harr", 8596);
        codePointToName.Add(8596, "harr");
        nameToCodePoint.Add("crarr", 8629);
        codePointToName.Add(8629, "crarr");
        nameToCodePoint.Add("lArr", 8656);
        codePointToName.Add(8656, "lArr");
        nameToCodePoint.Add("uArr", 8657);
        codePointToName.Add(8657, "uArr");
        nameToCodePoint.Add("rArr", 8658);
        codePointToName.Add(8658, "rArr");
        nameToCodePoint.Add("dArr", 8659);
        codePointToName.Add(8659, "dArr");
        nameToCodePoint.Add("hArr", 8660);
        codePointToName.Add(8660, "hArr");
        nameToCodePoint.Add("forall", 8704);
        codePointToName.Add(8704, "forall");
        nameToCodePoint.Add("part", 8706);
        codePointToName.Add(8706, "part");
        nameToCodePoint.Add("exist", 8707);
        codePointToName.Add(8707, "exist");
        nameToCodePoint.Add("empty", 8709);
        codePointToName.Add(8709, "empty");
        nameToCodePoint.Add("nabla", 8711);
        codePointToName.Add(8711, "nabla");
        nameToCodePoint.Add("isin", 8712);
        codePointToName.Add(8712, "isin");
        nameToCodePoint.Add("notin", 8713);
        codePointToName.Add(8713, "notin");
        nameToCodePoint.Add("ni", 8715);
        codePointToName.Add(8715, "ni");
        nameToCodePoint.Add("prod", 8719);
        codePointToName.Add(8719, "prod");
        nameToCodePoint.Add("sum", 8721);
        codePointToName.Add(8721, "sum");
        nameToCodePoint.Add("minus", 8722);
        codePointToName.Add(8722, "minus");
        nameToCodePoint.Add("lowast", 8727);
        codePointToName.Add(8727, "lowast");
        nameToCodePoint.Add("radic", 8730);
        codePointToName.Add(8730, "radic");
        nameToCodePoint.Add("prop", 8733);
        codePointToName.Add(8733, "prop");
        nameToCodePoint.Add("infin", 8734);
        codePointToName.Add(8734, "infin");
        nameToCodePoint.Add("ang", 8736);
        codePointToName.Add(8736, "ang");
        nameToCodePoint.Add("and", 8743);
        codePointToName.Add(8743, "and");
        nameToCodePoint.Add("or", 8744);
        codePointToName.Add(8744, "or");
        nameToCodePoint.Add("cap", 8745);
        codePointToName.Add(8745, "cap");
        nameToCodePoint.Add("cup", 8746);
        codePointToName.Add(8746, "cup");
        nameToCodePoint.Add("int", 8747);
        codePointToName.Add(8747, "int");
        nameToCodePoint.Add("there4", 8756);
        codePointToName.Add(8756, "there4");
        nameToCodePoint.Add("sim", 8764);
        codePointToName.Add(8764, "sim");
        nameToCodePoint.Add("cong", 8773);
        codePointToName.Add(8773, "cong");
        nameToCodePoint.Add("asymp", 8776);
        codePointToName.Add(8776, "asymp");
        nameToCodePoint.Add("ne", 8800);
        codePointToName.Add(8800, "ne");
        nameToCodePoint.Add("equiv", 8801);
        codePointToName.Add(8801, "equiv");
        nameToCodePoint.Add("le", 8804);
        codePointToName.Add(8804, "le");
        nameToCodePoint.Add("ge", 8805);
        codePointToName.Add(8805, "ge");
        nameToCodePoint.Add("sub", 8834);
        codePointToName.Add(8834, "sub");
        nameToCodePoint.Add("sup", 8835);
        codePointToName.Add(8835, "sup");
        nameToCodePoint.Add("nsub", 8836);
        codePointToName.Add(8836, "nsub");
        nameToCodePoint.Add("sube", 8838);
        codePointToName.Add(8838, "sube");
        nameToCodePoint.Add("supe", 8839);
        codePointToName.Add(8839, "supe");
        nameToCodePoint.Add("oplus", 8853);
        codePointToName.Add(8853, "oplus");
        nameToCodePoint.Add("otimes", 8855);
        codePointToName.Add(8855, "otimes");
        nameToCodePoint.Add("perp", 8869);
        codePointToName.Add(8869, "perp");
        nameToCodePoint.Add("sdot", 8901);
        codePointToName.Add(8901, "sdot");
        nameToCodePoint.Add("lceil", 8968);
        codePointToName.Add(8968, "lceil");
        nameToCodePoint.Add("rceil", 8969);
        codePointToName.Add(8969, "rceil");
        nameToCodePoint.Add("lfloor", 8970);
        codePointToName.Add(8970, "lfloor");
        nameToCodePoint.Add("rfloor", 8971);
        codePointToName.Add(8971, "rfloor");
        nameToCodePoint.Add("lang", 9001);
        codePointToName.Add(9001, "lang");
        nameToCodePoint.Add("rang", 9002);
        codePointToName.Add(9002, "rang");
        nameToCodePoint.Add("loz", 9674);
        codePointToName.Add(9674, "loz");
        nameToCodePoint.Add("spades", 9824);
        codePointToName.Add(9824, "spades");
        nameToCodePoint.Add("clubs", 9827);
        codePointToName.Add(9827, "clubs");
        nameToCodePoint.Add("hearts", 9829);
        codePointToName.Add(9829, "hearts");
        nameToCodePoint.Add("diams", 9830);
        codePointToName.Add(9830, "diams");
        // The markup characters quote, ampersand, less-than and greater-than are listed here. They
        // are the only ASCII entries, and EncodeString only consults the table for them when
        // escapeMarkup is true.
        nameToCodePoint.Add("quot", 34);
        codePointToName.Add(34, "quot");
        nameToCodePoint.Add("amp", 38);
        codePointToName.Add(38, "amp");
        nameToCodePoint.Add("lt", 60);
        codePointToName.Add(60, "lt");
        nameToCodePoint.Add("gt", 62);
        codePointToName.Add(62, "gt");
        nameToCodePoint.Add("OElig", 338);
        codePointToName.Add(338, "OElig");
        nameToCodePoint.Add("oelig", 339);
        codePointToName.Add(339, "oelig");
        nameToCodePoint.Add("Scaron", 352);
        codePointToName.Add(352, "Scaron");
        nameToCodePoint.Add("scaron", 353);
        codePointToName.Add(353, "scaron");
        nameToCodePoint.Add("Yuml", 376);
        codePointToName.Add(376, "Yuml");
        nameToCodePoint.Add("circ", 710);
        codePointToName.Add(710, "circ");
        nameToCodePoint.Add("tilde", 732);
        codePointToName.Add(732, "tilde");
        nameToCodePoint.Add("ensp", 8194);
        codePointToName.Add(8194, "ensp");
        nameToCodePoint.Add("emsp", 8195);
        codePointToName.Add(8195, "emsp");
        nameToCodePoint.Add("thinsp", 8201);
        codePointToName.Add(8201, "thinsp");
        nameToCodePoint.Add("zwnj", 8204);
        codePointToName.Add(8204, "zwnj");
        nameToCodePoint.Add("zwj", 8205);
        codePointToName.Add(8205, "zwj");
        nameToCodePoint.Add("lrm", 8206);
        codePointToName.Add(8206, "lrm");
        nameToCodePoint.Add("rlm", 8207);
        codePointToName.Add(8207, "rlm");
        nameToCodePoint.Add("ndash", 8211);
        codePointToName.Add(8211, "ndash");
        nameToCodePoint.Add("mdash", 8212);
        codePointToName.Add(8212, "mdash");
        nameToCodePoint.Add("lsquo", 8216);
        codePointToName.Add(8216, "lsquo");
        nameToCodePoint.Add("rsquo", 8217);
        codePointToName.Add(8217, "rsquo");
        nameToCodePoint.Add("sbquo", 8218);
        codePointToName.Add(8218, "sbquo");
        nameToCodePoint.Add("ldquo", 8220);
        codePointToName.Add(8220, "ldquo");
        nameToCodePoint.Add("rdquo", 8221);
        codePointToName.Add(8221, "rdquo");
        nameToCodePoint.Add("bdquo", 8222);
        codePointToName.Add(8222, "bdquo");
        nameToCodePoint.Add("dagger", 8224);
        codePointToName.Add(8224, "dagger");
        nameToCodePoint.Add("Dagger", 8225);
        codePointToName.Add(8225, "Dagger");
        nameToCodePoint.Add("permil", 8240);
        codePointToName.Add(8240, "permil");
        nameToCodePoint.Add("lsaquo", 8249);
        codePointToName.Add(8249, "lsaquo");
        nameToCodePoint.Add("rsaquo", 8250);
        codePointToName.Add(8250, "rsaquo");
        nameToCodePoint.Add("euro", 8364);
        codePointToName.Add(8364, "euro");
        // Assigned last, after the tables, since a static readonly field can only be set here. It
        // is read by DecodeHtml for the buffer capacity and the overflow check.
        MaxEntityLength = 9;
    }
    /// <summary>
    /// The private constructor means the class is only used through its static members.
    /// </summary>
    private EntityCodec() {
    }
    /// <summary>
    /// Returns the live table rather than a copy. Any change a caller makes alters what
    /// EncodeString emits for every later caller.
    /// </summary>
    public static Dictionary<int, string> GetCodePointToNameMap() {
        return codePointToName;
    }
    /// <summary>
    /// Returns the live table used by DecodeHtml, so changes made through it alter decoding
    /// everywhere.
    /// </summary>
    public static Dictionary<string, int> GetNameToCodePointMap() {
        return nameToCodePoint;
    }
    /// <summary>
    /// Returns null for null and the empty string unchanged. Anything that is not a recognised
    /// entity, including unknown names, bad numbers and unterminated or overlong sequences, is
    /// copied back with its '&amp;' (and ';' where one was read) so no input is lost. For example,
    /// "&amp;lt;b&amp;gt; &amp;unknown;" gives "&lt;b&gt; &amp;unknown;".
    /// </summary>
    public static string DecodeHtml(string text) {
        if (null == text) {
            return null;
        }
        if ("" == text) {
            return text;
        }
        // The result is never longer than the input, because each entity shrinks to one character
        // and everything else is copied, so the input length is a sufficient capacity.
        StringBuilder result = new StringBuilder(text.Length);
        ParseState state = ParseState.Text;
        // Holds the characters after '&' without the '&' itself, which is why every flush prepends
        // "&". Capacity is one more than the limit because the overflow check fires only after the
        // buffer exceeds MaxEntityLength.
        StringBuilder entity = new StringBuilder(MaxEntityLength + 1);
        for (int i = 0; i < text.Length; i++) {
            // In Text state, an '&' is consumed without output and switches to Entity, and every
            // other character is copied. The continue keeps the entity switch below for Entity
            // state only.
            if (ParseState.Text == state) {
                if ('&' == text[i]) {
                    state = ParseState.Entity;
                } else {
                    result.Append(text[i]);
                }
                continue;
            }
            switch (text[i]) {
            // A second '&' means the pending text was not an entity. It is flushed literally and
            // the state stays Entity to parse the new one. For example, "a&&amp;" decodes to
            // "a&&".
            case '&':
                result.Append("&" + entity);
                entity.Remove(0, entity.Length);
                break;

            // A ';' always ends the entity and returns to Text, whether or not it decoded.
            case ';':
                // For "&;" there is no body to look up, and the output is the string
                // StringResources returns for this fixed key.
                if (0 == entity.Length) {
                    result.Append(StringResources.GetString(-1953225931));
                } else {
                    // A leading '#' selects numeric decoding, and anything else is looked up by
                    // name.
                    if ('#' == entity[0]) {
                        string entityText = entity.ToString();
                        try {
                            // Trimming and lower-casing let "&#X41;" and "&# 65 ;" decode like
                            // "&#x41;". For example, "#x41" becomes hex 41 = 65 = 'A'.
                            string digits = entityText.Substring(1).Trim().ToLower();
                            int radix = 10;
                            if (digits.StartsWith("x")) {
                                radix = 16;
                                digits = digits.Substring(1);
                            }
                            // Convert.ToInt32 throws for text that is not a number in the chosen
                            // radix, such as "&#zz;". It also throws for an empty digit string.
                            int codePoint = System.Convert.ToInt32(digits, radix);
                            // Convert.ToChar only accepts 0 to 65535. A numeric entity beyond
                            // that, such as "&#128512;", or a negative value from a hex string
                            // like "ffffffff", throws here. It ends in the catch below and comes
                            // out literally, not as a surrogate pair.
                            result.Append(System.Convert.ToChar(codePoint));
                        } catch {
                            result.Append("&" + entityText + ";");
                        }
                    } else {
                        int namedCodePoint;
                        // An unknown name is written back whole with its delimiters. For example,
                        // "&foo;" stays "&foo;", while "&eacute;" becomes 'é' (233).
                        if (!nameToCodePoint.TryGetValue(entity.ToString(), out namedCodePoint)) {
                            result.Append("&" + entity + ";");
                        } else {
                            result.Append(System.Convert.ToChar(namedCodePoint));
                        }
                    }
                    // The buffer is cleared only on this path, because in the "&;" branch above it
                    // is already empty.
                    entity.Remove(0, entity.Length);
                }
                state = ParseState.Text;
                break;

            // Any other character extends the pending entity. Once the buffer passes the limit the
            // sequence is treated as text. For example, "&abcdefghij;" flushes "&abcdefghij" on
            // the tenth character, and the ';' is then copied in Text state.
            default:
                entity.Append(text[i]);
                if (entity.Length > MaxEntityLength) {
                    state = ParseState.Text;
                    result.Append("&" + entity);
                    entity.Remove(0, entity.Length);
                }
                break;
            }
        }
        // Input that ends inside an entity, such as "x&amp", is emitted literally as "x&amp".
        if (state == ParseState.Entity) {
            result.Append("&" + entity);
        }
        return result.ToString();
    }
    /// <summary>
    /// Encodes the node returned by CloneNode(true) and returns it, without changing the argument.
    /// Attribute values get non-ASCII encoding only, while leaf text nodes also get their quote,
    /// ampersand, less-than and greater-than escaped.
    /// </summary>
    public static HtmlNode EncodeNode(HtmlNode node) {
        if (null == node) {
            throw new System.ArgumentNullException("object");
        }
        HtmlNode clone = node.CloneNode(true);
        // Attributes are handled for the root here and for descendants in EncodeChildNodes, so
        // every element in the tree is covered.
        if (clone.HasAttributes()) {
            EncodeAttributes(clone.GetAttributes());
        }
        // A node with children is recursed into, and only a childless text node has its own text
        // rewritten. The else-if means a node is never treated both ways.
        if (clone.HasChildNodes()) {
            EncodeChildNodes(clone.GetChildNodes());
        } else if (XmlNodeKind.Text == clone.GetNodeType()) {
            ((HtmlTextNode)clone).SetText(EncodeString(((HtmlTextNode)clone).GetText(), true, true));
        }
        return clone;
    }
    /// <summary>
    /// Uses names where the table has one and leaves ASCII, including markup characters, untouched.
    /// For example, "a&lt;é" gives "a&lt;&amp;eacute;". Used for attribute values.
    /// </summary>
    public static string EncodeNonAscii(string text) {
        return EncodeNonAsciiNamed(text, true);
    }
    /// <summary>
    /// Same as EncodeNonAscii but lets the caller choose numeric entities. With useNames false, "é"
    /// gives "&amp;#233;" instead of "&amp;eacute;".
    /// </summary>
    public static string EncodeNonAsciiNamed(string text, bool useNames) {
        return EncodeString(text, useNames, false);
    }
    /// <summary>
    /// Works on code points, so a character outside the BMP, stored as a surrogate pair, becomes one
    /// numeric entity. Null returns null and the empty string is returned as is.
    /// </summary>
    public static string EncodeString(string text, bool useNames, bool escapeMarkup) {
        // ASCII characters other than the four markup characters are copied as is, including
        // control characters. Everything above 0x7F becomes an entity, and with escapeMarkup true
        // so do quote, ampersand, less-than and greater-than.
        if (null == text) {
            return null;
        }
        if ("" == text) {
            return text;
        }
        // The input length is only a starting capacity, since entities make the result longer.
        StringBuilder result = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++) {
            int codePoint = text[i];
            // A valid high/low pair is combined into one code point and the low half skipped by
            // the extra increment. For example, U+1F600 gives "&#128512;". A lone surrogate fails
            // this test and is encoded as its own numeric value.
            if (char.IsSurrogatePair(text, i)) {
                codePoint = char.ConvertToUtf32(text, i);
                i++;
            }
            // text[i] is only appended in this ASCII branch, where it is the same character as
            // codePoint. A combined surrogate pair is always above 0x7F, so it never reaches these
            // appends after i has moved to the low half.
            if (codePoint <= 0x7f) {
                // Without markup escaping every ASCII character passes through, so '<' in "a<b"
                // stays '<'.
                if (false == escapeMarkup) {
                    result.Append(text[i]);
                    continue;
                }
                // With markup escaping, only the four listed characters fall through to the entity
                // step. For example, '<' becomes "&lt;" with names or "&#60;" without.
                if (codePoint != '"' && codePoint != '&' && codePoint != '<' && codePoint != '>') {
                    result.Append(text[i]);
                    continue;
                }
            }
            string name;
            // A numeric entity is used when names are turned off or the table has no name for the
            // character. For example, 'é' gives "&eacute;" with names and "&#233;" without, and
            // U+0080 to U+009F always give numeric entities.
            if (!codePointToName.TryGetValue(codePoint, out name) || false == useNames) {
                result.Append("&#" + codePoint + ";");
            } else {
                result.Append("&" + name + ";");
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// Rewrites each attribute value in place with EncodeNonAscii, so markup characters in values
    /// are not escaped.
    /// </summary>
    static void EncodeAttributes(HtmlAttributeCollection attributes) {
        foreach (HtmlAttribute attribute in attributes) {
            attribute.SetValue(EncodeNonAscii(attribute.GetValue()));
        }
    }
    /// <summary>
    /// Mirrors the per-node work of EncodeNode on each child, but changes the nodes it is given in
    /// place rather than cloning. It is reached only through EncodeNode, which passes children of
    /// its clone.
    /// </summary>
    static void EncodeChildNodes(HtmlNodeCollection nodes) {
        foreach (HtmlNode node in nodes) {
            if (node.HasAttributes()) {
                EncodeAttributes(node.GetAttributes());
            }
            // The depth of recursion follows the depth of the tree, one call per level of nesting.
            if (node.HasChildNodes()) {
                EncodeChildNodes(node.GetChildNodes());
            } else if (XmlNodeKind.Text == node.GetNodeType()) {
                ((HtmlTextNode)node).SetText(EncodeString(((HtmlTextNode)node).GetText(), true, true));
            }
        }
    }
}
