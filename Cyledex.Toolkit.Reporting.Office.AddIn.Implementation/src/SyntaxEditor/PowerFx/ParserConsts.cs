/*
 * Shared defaults for the Power Fx syntax editor: highlight colors, internal group names, the
 * characters that trigger code completion, timing values, token delimiters, category labels and
 * integer indices. The static fields are writable, so a change made at run time is seen by every
 * later reader. The const values are fixed and get copied into the code that uses them. In the
 * code shown, PowerFxExtension reads only the two function colors, as fallbacks.
 */
using System.Drawing;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    public class ParserConsts
    {
        public static bool ImmediateCodeCompletionWhileTyping = true;
        public static Color DefaultTypeForeColor = Color.FromArgb(49,145,179);
        /// <summary>
        /// Same color as DefaultKnownFunctionForeColor, so known and ordinary functions look alike
        /// unless a caller passes its own colors.
        /// </summary>
        public static Color DefaultFunctionForeColor = Color.CornflowerBlue;
        public static Color DefaultMethodForeColor = Color.DarkSeaGreen;
        public static Color DefaultOperatorForeColor = Color.Teal;
        public static Color DefaultKnownFunctionForeColor = Color.CornflowerBlue;
        public static Color DefaultSymbolForeColor = Color.BlueViolet;
        public static string MethodsInternalName = "methods";
        public static string TypesInternalName = "types";
        public static string OperatorsInternalName = "operators";
        public static string KnownFunctionInternalName = "knownfunction";
        /// <summary>
        /// Contains punctuation, both quote marks, every ASCII letter and a space.
        /// </summary>
        public static string DefaultFxExtendedCodeCompletionChars = ".(<>,{[\"'/abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ= ";
        public static int DefaultCodeCompletionDelay = 0;
        public static int DefaultQuickInfoDelay = 100;
        public static int DefaultSyntaxInterval = 200;
        public static int DefaultParseInterval = 100;
        public const string DefaultDelimiters = ";.,:'\"{}[]()?!@$%^&*-+=|\\/<>";
        /// <summary>
        /// These values are not a continuous run (6 and 9 are skipped).
        /// </summary>
        public const int NamespaceIndex = 2;
        public const int ClassIndex = 3;
        public const int ConstIndex = 4;
        public const int DelegateIndex = 5;
        public const int EventIndex = 7;
        public const int FieldIndex = 8;
        public const int PropertyIndex = 11;
        public static string FunctionCategory = "Functions";
        public static string KeywordCategory = "Keywords";
        public static string VariableCategory = "Variables";
        public static string FieldCategory = "Fields";
        public static string EnumCategory = "Enums";
        public static string RecordCategory = "Records";
        public static string TableCategory = "Tables";
        /// <summary>
        /// The values from here on lie apart from the earlier indices and must stay distinct from
        /// them.
        /// </summary>
        public const int KeywordIndex = 44;
        public const int LocalIndex = 48;
        public const int MethodIndex = 10;
        public const int StructIndex = 12;
        public const int BinaryIndex = 49;
        public const int BooleanIndex = 50;
        public const int ComplexIndex = 51;
        public const int DateTimeIndex = 52;
        public const int EnumIndex = 53;
        public const int ListIndex = 54;
        public const int NumberIndex = 55;
        public const int TextIndex = 56;
    }
}
