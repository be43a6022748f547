/*
 * Power Fx option set built from enum metadata, using each value key as both the option name and
 * its display name, and able to return an option's label code.
 */
using Microsoft.PowerFx;
using Microsoft.PowerFx.Core.Utils;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.PowerFx
{
    [ComVisible(true)]
    public class DataOptionSet : OptionSet
    {
        private readonly EnumTypeMetadata _enumMetadata;

        public DataOptionSet(string name, EnumTypeMetadata enumMetadata)
            : base(
                    name, 
                    enumMetadata.Values.ToImmutableDictionary(k => new DName(k.Key), v => new DName(v.Key))
            )
        {
            _enumMetadata = enumMetadata;
        }

        public bool TryGetLabel(string option, [NotNullWhen(true)] out string label)
        {
            if (_enumMetadata.Values.TryGetValue(option, out var optionMetadata))
            {
                label = optionMetadata.LabelCode;
                // Returns false when the option exists but its label code is null or empty,
                // although label still receives that value.
                return !string.IsNullOrEmpty(label);
            }

            label = null;
            return false;
        }
    }
}
