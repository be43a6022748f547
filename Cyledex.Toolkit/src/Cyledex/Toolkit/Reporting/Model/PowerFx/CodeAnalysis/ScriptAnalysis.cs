using System.Collections.Generic;
using System.Linq;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Syntax;
using Microsoft.PowerFx.Types;
using Cyledex.Toolkit.PowerFx;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.CodeAnalysis
{
    /// <summary>Tells simple property paths ("Price", "Customer.Name") from other scripts.</summary>
    internal static class BindingScriptComplexityDetector
    {
        private const string ThisRecordName = "ThisRecord";

        /// <summary>
        /// For a script that only names a field, or a field of a field, the names along the path
        /// (a leading ThisRecord is dropped); false for any other script or one that has errors.
        /// </summary>
        public static bool TryGetScriptPropertyPathParts(PowerFxEngine powerFxEngine, RecordType recordType, string script, out string[] scriptPropertyPathParts)
        {
            scriptPropertyPathParts = null;
            CheckResult check = powerFxEngine.CheckExpression(script, recordType ?? RecordType.Empty());
            if (!check.IsSuccess || check.Parse?.Root == null)
                return false;
            var parts = new List<string>();
            TexlNode node = check.Parse.Root;
            while (node is DottedNameNode dotted)
            {
                parts.Insert(0, dotted.Right.Name.Value);
                node = dotted.Left;
            }
            if (!(node is FirstNameNode firstName))
                return false;
            string first = firstName.Ident.Name.Value;
            if (first != ThisRecordName)
                parts.Insert(0, first);
            if (parts.Count == 0)
                return false;
            scriptPropertyPathParts = parts.ToArray();
            return true;
        }
    }

    /// <summary>Finds the variables a checked script uses.</summary>
    internal static class ReferenceExtractor
    {
        /// <summary>
        /// The names read from the variables record (the reserved name BindingRecordType gives
        /// it), each once, in the order they appear.
        /// </summary>
        public static IEnumerable<string> TypeNamesUsedInScript(CheckResult check)
        {
            if (check?.Parse?.Root == null)
                return Enumerable.Empty<string>();
            string variablesName = ResourceStrings2.DecodeString(1197411152);
            return Descendants(check.Parse.Root)
                .OfType<DottedNameNode>()
                .Where(d => d.Left is FirstNameNode left && left.Ident.Name.Value == variablesName)
                .Select(d => d.Right.Name.Value)
                .Distinct()
                .ToList();
        }

        private static IEnumerable<TexlNode> Descendants(TexlNode node)
        {
            yield return node;
            foreach (TexlNode child in node.Children)
                foreach (TexlNode descendant in Descendants(child))
                    yield return descendant;
        }
    }
}
