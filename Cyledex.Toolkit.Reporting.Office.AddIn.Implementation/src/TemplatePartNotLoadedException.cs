using System;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// A control's template lacks a part the control needs.
    /// </summary>
    public class TemplatePartNotLoadedException : Exception
    {
        public TemplatePartNotLoadedException(string partName)
            : base($"The template part '{partName}' is not loaded.")
        {
        }
    }
}
