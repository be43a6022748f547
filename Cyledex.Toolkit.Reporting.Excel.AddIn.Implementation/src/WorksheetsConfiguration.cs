using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// The workbook's worksheets and their names as the template controller last saw them.
    /// </summary>
    internal class WorksheetsConfiguration
    {
        private Dictionary<Worksheet, string> _worksheetNames = new Dictionary<Worksheet, string>();

        public void Update(Worksheet[] worksheets) => _worksheetNames = worksheets.ToDictionary(w => w, w => w.Name);

        public bool TryGetWorksheetName(Worksheet worksheet, out string worksheetName) => _worksheetNames.TryGetValue(worksheet, out worksheetName);
    }
}
