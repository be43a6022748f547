using System.Linq;
namespace Cyledex.Toolkit.Reporting.Excel;

static internal class WorksheetHelpers
{
    /// <summary>
    /// Some unfortunat limitations - contained in excel - force us to use specific unique identity string as stand in for
    /// the worksheet noted settings.  
    /// </summary>
    internal const string WORKSHEET_CYLEDEX_ID = "__CYLEDEX__ID__";

    /// <summary>
    /// Besides letters and digits, only '_' and '.' leave a name unquoted, as in Excel; any other
    /// character, such as a space, '!', '-' or '(', triggers quoting.
    /// </summary>
    private static readonly char[] _namePlainCharacters = { '_', '.' };

    /// <summary>
    /// Excel allows spaces and special characters in the worksheet names.
    /// As the names (along with the respective range names) are normally used in
    /// formulas, we need to escape/quote them if they contain reserved characters. 
    /// </summary>
    static public string EscapeWorksheetName(string name)
    {
        for (int i = 0; i < name.Length; i++)
        {
            if (!char.IsLetterOrDigit(name[i]) && !_namePlainCharacters.Contains(name[i]))
            {
                // Quotes the whole name once at the first reserved character, for example "My
                // Sheet" becomes "'My Sheet'". Quotes already inside the name are doubled.
                return $"\'{name.Replace("\'", "\'\'")}\'";
                
            }
        }

        // Names without reserved characters, including an empty name, are returned unchanged.
        return name;
    }
}
