using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Microsoft.Office.Tools;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The add-in's application-level controller, one per host (Word or Excel): the host's task panes, the
    /// application messenger and ribbon refresh, and the template controller of the active document.
    /// </summary>
    public abstract class OfficeApplicationController
    {
        private const string LegacyModelDataNamespace = "http://Cyledex.org/ProjectData.xml";

        private static OfficeApplicationController _this;
        private readonly Action _refreshRibbonCallback;

        protected OfficeApplicationController(CustomTaskPaneCollection customTaskPanes, Action refreshRibbonCallback)
        {
            _this = this;
            CustomTaskPanes = customTaskPanes;
            _refreshRibbonCallback = refreshRibbonCallback;
            CreateUIArtifactProvider();
        }

        public static OfficeApplicationController This =>
            _this ?? throw new Exception("The OfficeApplicationController instance has not been created yet.");

        public CustomTaskPaneCollection CustomTaskPanes { get; }

        public ApplicationUIServices ApplicationUIServices => ApplicationUIServices.This;

        public WeakReferenceMessenger ApplicationMessenger { get; } = new WeakReferenceMessenger();

        public abstract AddInType AddInType { get; }

        public abstract MeasurementUnit MeasurementUnit { get; }

        public abstract IntPtr ActiveDocumentWindowHwnd { get; }

        /// <summary>
        /// The controller of the active document's template; null when the active document is no template.
        /// </summary>
        public OfficeTemplateController ActiveOfficeTemplateController => GetActiveTemplateController();

        public void RefreshRibbon() => _refreshRibbonCallback();

        protected abstract OfficeTemplateController GetActiveTemplateController();

        protected abstract void CreateUIArtifactProvider();

        /// <summary>
        /// Finds the custom XML part holding a template's model data (current or legacy namespace).
        /// </summary>
        protected static bool TryGetTemplateDocumentModelDataCustomXmlPart(Microsoft.Office.Core.CustomXMLParts customXmlParts,
            [NotNullWhen(true)] out Microsoft.Office.Core.CustomXMLPart customXmlPart)
        {
            customXmlPart = customXmlParts.SelectByNamespace(SerializationV2Names.ModelDataNames.NS.NamespaceName).Cast<Microsoft.Office.Core.CustomXMLPart>().FirstOrDefault() ??
                            customXmlParts.SelectByNamespace(LegacyModelDataNamespace).Cast<Microsoft.Office.Core.CustomXMLPart>().FirstOrDefault();
            return customXmlPart != null;
        }
    }
}
