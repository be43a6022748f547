using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Microsoft.PowerFx.Types;
using System;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Describes the result of a script evaluation at certain location in the template.
    /// </summary>
    internal class PowerFxResultViewModel : ResultViewModel
    {
        public PowerFxResultViewModel(PowerFxResult result, OfficeTemplateController templateController) : base(result)
        {
            // The type tree for a result never shows label info, whatever the caller's setting.
            PowerFxTypeViewModel = new PowerFxTypeViewModel(templateController, result.Type, false);
        }

        /// <summary>
        /// Hides the base property with a Power Fx view of the same result.
        /// </summary>
        private PowerFxResult Result => base.Result.AsPowerFx();

        public PowerFxTypeViewModel PowerFxTypeViewModel { get; }
    }
}
