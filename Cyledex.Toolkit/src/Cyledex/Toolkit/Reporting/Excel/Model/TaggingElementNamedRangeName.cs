using System.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

// This class contains methods related to working with named ranges that are used to "tag" the template elements
// Range names for tagging elements have the following format: "__element_{ElementType}_{ElementId}"
// _FullName is an OpenXml-compatible version of the name.
internal static class TaggingElementNamedRangeName
{
    /// <summary>
    /// This regex has just one group, which contains the whole yet unparsed range name
    /// </summary>
    // The add-in names the ranges "{ElementType}_{ElementId}" (TaggingElementManager.GetElementRangeName
    // in the Excel add-in); the "__element_" prefix of the format note above is accepted too. Group 1 is the
    // type and group 2 the id (the pattern had one group while the code reads two).
    static private readonly Regex _elementRangeNamePattern = new(@"^(?:__element_)?([A-Za-z]+)_(.+)$", RegexOptions.Compiled);

    /// <summary>
    /// This regex has two groups - one for the element type and one for the element id
    /// </summary>
    static private readonly Regex _elementRangeFullNamePattern = new(@"^__element__(.*)__(.*)__.*__$", RegexOptions.Compiled);

    /// <summary>
    /// Any name that starts with "__element_" matches, and everything after that prefix is compared
    /// as a whole against the ElementType names.
    /// </summary>
    static public bool TryGetNamedRangePartsFromName(string namedRangeFullName, [NotNullWhen(true)] out string? elementType, [NotNullWhen(true)] out string? elementId)
    {
        var nameMatch = _elementRangeNamePattern.Match(namedRangeFullName);
        if (!nameMatch.Success)
        {
            elementType = null;
            elementId = null;
            return false;
        }

        elementType= nameMatch.Groups[1].Value;
        var retrievedElementType = elementType;

        // Check if the retrieved element type is one of the ones in the enum.
        var enumNames = Enum.GetNames(typeof(Reporting.Model.ElementType));
        // string.Equals is ordinal and case-sensitive, so "table" does not match an enum name
        // "Table".
        if (!enumNames.Any(name => name.Equals(retrievedElementType)))
        {
            elementType = null;
            elementId = null;
            return false;
        }

        elementId = nameMatch.Groups[2].Value;

        return true;
    }

    static public bool TryGetNamedRangePartsFromFullName(string namedRangeFullName, [NotNullWhen(true)] out string? elementType, [NotNullWhen(true)] out string? elementId)
    {
        // The greedy groups backtrack to the split that fits, so "__element__Table__T1__x__" gives
        // type "Table" and id "T1". The trailing segment may be empty but is not returned.
        var nameMatch = _elementRangeFullNamePattern.Match(namedRangeFullName);
        if (!nameMatch.Success)
        {
            // Excel gives the name of a sheet-level range with its sheet ("Report!Field_1f2e"),
            // the name the add-in creates (TaggingElementManager in the Excel add-in): the part after the
            // sheet is read as a range name.
            int sheetEnd = namedRangeFullName.LastIndexOf('!');
            if (sheetEnd >= 0)
                return TryGetNamedRangePartsFromName(namedRangeFullName.Substring(sheetEnd + 1), out elementType, out elementId);
            elementType = null;
            elementId = null;
            return false;
        }

        elementType = nameMatch.Groups[1].Value;
        var retrievedElementType = elementType;

        // Check if the retrieved element type is one of the ones in the enum.
        var enumNames = Enum.GetNames(typeof(Reporting.Model.ElementType));
        if (!enumNames.Any(name => name.Equals(retrievedElementType)))
        {
            elementType = null;
            elementId = null;
            return false;
        }

        elementId = nameMatch.Groups[2].Value;

        return true;
    }

    static public bool TryGetNamedRangeNameFromFullName(string namedRangeFullName, [NotNullWhen(true)] out string? namedRangeName)
    {
        if (TryGetNamedRangePartsFromFullName(namedRangeFullName, out var elementType, out var elementId))
        {
            // Drops the trailing segment and joins with a single underscore, so type "Table" and
            // id "T1" become "Table_T1".
            namedRangeName = $"{elementType}_{elementId}";
            return true;
        }

        namedRangeName = null;
        return false;
    }
}
