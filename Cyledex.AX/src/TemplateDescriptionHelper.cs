using System;
using System.Collections.Generic;
using Cyledex.AX.Framework.Utilities;

/// <summary>
/// Helper methods that describe a template's version information.
/// </summary>
internal static class TemplateDescriptionHelper
{
    /// <summary>
    /// Returns a short description listing the template's revision,
    /// the version that last saved it and the version it requires,
    /// for each of them that is known.
    /// </summary>
    public static string DescribeTemplateVersion(
        Version lastSavedByVersion,
        Version requiredVersion,
        string revision)
    {
        // Holds at most three parts, always in the order revision, last saved, required.
        var details = new List<string>(3);

        // Only null is skipped, so an empty revision still adds "revision ".
        if (revision != null)
        {
            details.Add("revision " + revision);
        }

        if (lastSavedByVersion != null)
        {
            details.Add(string.Format("last saved by {0}", lastSavedByVersion));
        }

        if (requiredVersion != null)
        {
            details.Add(string.Format("requires {0} or higher", requiredVersion));
        }

        // Example: revision "7", last saved 1.2 and no required version give "Template: revision
        // 7, last saved by 1.2."
        return details.Count == 0
            ? "The template records nothing that identifies it."
            : "Template: " + string.Join(", ", details) + ".";
    }
}
