/*
 * Extension methods that turn Power Fx parse nodes, functions and types into display text for the
 * editor. When formatting is on, names are wrapped in an HTML font tag whose color comes from a
 * caller array. Slot 1 colors data types, slot 2 ordinary functions and slot 3 known functions. A
 * missing or Color.Empty slot falls back to a default. GetDisplayName for a TexlFunction builds
 * its signature by combining GetDataType and GetMethodName.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.PowerFx.Core.Functions;
using Microsoft.PowerFx.Core.Types;
using Microsoft.PowerFx.Syntax;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    public static class PowerFxExtension
    {
        internal const string HtmlColor = "<font color={0}>{1}</font>";

        /// <summary>
        /// Walks up the Parent chain and adds each node, plus both operands of every binary
        /// operator. For c in "a + b * c" this gives c, Mul, b, c, Add, a, Mul, so the same node
        /// can appear twice.
        /// </summary>
        public static void FindNodes(this TexlNode node, IList<TexlNode> nodes, bool recursive = true)
        {
            while (node != null)
            {
                nodes.Add(node);
                var binary = node.AsBinaryOp();
                if (binary != null)
                {
                    nodes.Add(binary.Left);
                    nodes.Add(binary.Right);
                }
                node = node.Parent;
            }
        }

        public static string GetMethodName(this string methodName, bool isKnownFunction, bool useFormatting,
                                           Color[] colors)
        {
            if (!useFormatting || string.IsNullOrEmpty(methodName))
            {
                return methodName;
            }

            Color color;
            if (isKnownFunction)
            {
                // Slot 3 is used only when the array has at least four entries and that slot is
                // not Color.Empty.
                color = colors != null && colors.Length > 3 && colors[3] != Color.Empty
                            ? colors[3]
                            : ParserConsts.DefaultKnownFunctionForeColor;
            }
            else
            {
                color = colors != null && colors.Length > 2 && colors[2] != Color.Empty
                            ? colors[2]
                            : ParserConsts.DefaultFunctionForeColor;
            }
            // With the CornflowerBlue default, "Sum" becomes "<font color=#6495ED>Sum</font>".
            return string.Format(HtmlColor, ColorToHtml(color), methodName);
        }

        public static string GetName(this Identifier identifier)
        {
            return identifier.Name;
        }

        /// <summary>
        /// Handles only dotted and first names. Every other kind returns its enum name, for example
        /// "StrLit".
        /// </summary>
        public static string GetName(this TexlNode node)
        {
            switch (node.Kind)
            {
                case NodeKind.DottedName:
                    {
                        var dottedNameNode = node.AsDottedName();
                        if (dottedNameNode is { })
                        {
                            // Recurses leftward, so A.B.C yields "A". A null Left yields null.
                            return dottedNameNode.Left?.GetName();
                        }
                        break;
                    }
                case NodeKind.FirstName:
                    {
                        var firstNameNode = node.AsFirstName();
                        if (firstNameNode is { })
                        {
                            return firstNameNode.Ident.GetName();
                        }
                        break;
                    }
            }
            return node.Kind.ToString();
        }

        public static string GetDisplayName(this TexlNode node)
        {
            switch (node.Kind)
            {
                case NodeKind.Error:
                case NodeKind.StrLit:
                    // GetName handles neither of these kinds, so this returns "Error" or "StrLit".
                    return node.GetName();
                case NodeKind.FirstName:
                    {
                        var firstNameNode = node.AsFirstName();
                        if (firstNameNode is { })
                        {
                            return firstNameNode.GetName();
                        }
                        // Unlike the other branches, a failed cast here returns null rather than
                        // the kind name.
                        return null;
                    }
                case NodeKind.DottedName:
                    {
                        var dottedNameNode = node.AsDottedName();
                        if (dottedNameNode is { })
                        {
                            // For A.B.C, Left renders as "A.B", giving "A.B.C".
                            return $"{dottedNameNode.Left?.GetDisplayName()}.{dottedNameNode.Right.GetName()}";
                        }
                        break;
                    }
                case NodeKind.As:
                    {
                        var asNode = node.AsAsNode();
                        if (asNode is { })
                        {
                            return $"{asNode.Left?.GetDisplayName()} as {asNode.Right.GetName()}";
                        }
                        break;
                    }
            }
            return node.Kind.ToString();
        }

        public static string GetDisplayName(this TexlFunction function, bool isKnownFunction, bool useFormatting, Color[] colors)
        {
            string methodParameterString = string.Empty;
            List<string> parameterNames = function.GetParamNames().ToList();
            if (parameterNames.Count > 0)
            {
                foreach (string name in parameterNames)
                {
                    // Joins the names with ", ". Because an empty running string restarts the
                    // join, an empty first name is dropped: ["", "b"] gives "b".
                    methodParameterString = string.IsNullOrEmpty(methodParameterString) ? name : methodParameterString + ", " + name;
                }
            }

            // With no return type the text is empty and is left unformatted, so the result starts
            // with a space.
            string returnType = function.ReturnType != null ? function.ReturnType.GetDataType() : string.Empty;
            // Without formatting, a string-returning Len with one parameter named text gives
            // "string Len(text)".
            return GetDataType(returnType, useFormatting, colors) + " " + GetMethodName(function.Name, isKnownFunction, useFormatting, colors) + "(" + methodParameterString + ")";
        }

        /// <summary>
        /// Only String and Boolean get short names. Other kinds use the DKind name, such as
        /// "Number".
        /// </summary>
        public static string GetDataType(this DType dataType)
        {
            switch (dataType.Kind)
            {
                case DKind.String:
                    return "string";
                case DKind.Boolean:
                    return "bool";
            }
            return dataType.Kind.ToString();
        }

        public static string GetDataType(this string dataType, bool useFormatting, Color[] colors)
        {
            if (!useFormatting || string.IsNullOrEmpty(dataType))
            {
                return dataType;
            }

            // The Teal fallback is written here directly, so changing ParserConsts does not affect
            // it.
            Color color = colors != null && colors.Length > 1 && colors[1] != Color.Empty
                              ? colors[1]
                              : Color.Teal;
            return string.Format(HtmlColor, ColorToHtml(color), dataType);
        }

        private static string ColorToHtml(Color color)
        {
            // Alpha is dropped. Each channel becomes two uppercase hex digits, so Teal becomes
            // #008080.
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
