// Plain stand-in for the VSTO Word types, host side of the Word add-ins: the factory hands out one VSTO document per
// Word document, and the VSTO document passes the members and events the add-ins use through to it.
using System;
using Microsoft.Office.Core;
using WD = Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory : Factory
    {
        public Document GetVstoObject(WD.Document document) => (Document)(document.VstoObject ?? (document.VstoObject = new Document(document)));
    }

    public class Document
    {
        internal Document(WD.Document innerObject) { InnerObject = innerObject; }

        public WD.Document InnerObject { get; }

        public event EventHandler Shutdown { add { InnerObject.Shutdown += value; } remove { InnerObject.Shutdown -= value; } }

        public event WD.DocumentEvents2_ContentControlAfterAddEventHandler ContentControlAfterAdd { add { InnerObject.ContentControlAfterAdd += value; } remove { InnerObject.ContentControlAfterAdd -= value; } }

        public event WD.DocumentEvents2_ContentControlBeforeDeleteEventHandler ContentControlBeforeDelete { add { InnerObject.ContentControlBeforeDelete += value; } remove { InnerObject.ContentControlBeforeDelete -= value; } }

        public WD.Application Application => InnerObject.Application;

        public WD.Window ActiveWindow => InnerObject.ActiveWindow;

        public string Path => InnerObject.Path;

        public bool Saved { get => InnerObject.Saved; set => InnerObject.Saved = value; }

        public WD.StoryRanges StoryRanges => InnerObject.StoryRanges;

        public WD.Sections Sections => InnerObject.Sections;

        public CustomXMLParts CustomXMLParts => InnerObject.CustomXMLParts;

        public bool FormsDesign => InnerObject.FormsDesign;

        public string WordOpenXML => InnerObject.WordOpenXML;

        public WD.WdProtectionType ProtectionType => InnerObject.ProtectionType;

        public bool EnforceStyle => InnerObject.EnforceStyle;

        public void Protect(WD.WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock) => InnerObject.Protect(Type, ref NoReset, ref Password, ref UseIRM, ref EnforceStyleLock);

        public void Unprotect(ref object Password) => InnerObject.Unprotect(ref Password);
    }
}
