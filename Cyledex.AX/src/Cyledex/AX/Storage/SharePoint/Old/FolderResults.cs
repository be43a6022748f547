using System;
using System.Collections.Generic;
using Microsoft.Dynamics.Platform.Integration.SharePoint;

namespace Cyledex.AX.Storage.SharePoint.Old
{
    /// <summary>
    /// FolderResutls.
    /// </summary>
    [Obsolete("The SharePoint implementation is obsolete. Please use Cyledex.AX.Storage.SharePoint.DocSharePointProxy and related object model.")]
    public class FolderResults
    {
        /// <summary>
        /// Results.
        /// </summary>
        public List<SPFolder> Results { get; set; }
    }
}
