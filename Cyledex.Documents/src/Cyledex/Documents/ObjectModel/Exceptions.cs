using System;

// Written for this build: the throw helpers the list model (List, ListLevel, ListLevelCollection)
// calls.
namespace Cyledex.Documents.ObjectModel
{
    internal static class Exceptions
    {
        /// <summary>Throws for a list template that has no level set-up.</summary>
        internal static void templateNotImplemented(object template)
        {
            throw new NotSupportedException(string.Format("The list template {0} is not supported.", template));
        }

        /// <summary>Throws for a list level outside the range allowed.</summary>
        internal static void levelNotAllowed(object level, Type levelType = null)
        {
            throw new ArgumentOutOfRangeException("level", level, levelType == null
                ? string.Format("The list level {0} is not allowed.", level)
                : string.Format("The {0} value {1} is not allowed here.", levelType.Name, level));
        }
    }
}
