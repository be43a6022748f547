/*
 * Generated ribbon collection that gives typed access to the add-in's ribbon instances held by the
 * base collection.
 */
using System.Diagnostics;  
using System.Runtime.CompilerServices;
using System.Resources;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace Cyledex.Word.AddIn
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        /// <summary>
        /// Fetched from the base collection by type on each read, not cached here.
        /// </summary>
        internal AddInRibbon AddInRibbon
        {
            get
            {
                return this.GetRibbon<AddInRibbon>();
            }
        }
    }
}
