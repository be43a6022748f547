namespace Cyledex.Documents.ObjectModel
{
    /// <summary>A printer tray, as a DEVMODE paper source code; 0 for none.</summary>
    public struct PaperSource
    {
        public PaperSource(int code)
        {
            Code = code;
        }

        public int Code { get; private set; }

        public bool IsEmpty { get { return Code == 0; } }
    }

    /// <summary>The trays a section's first page and its other pages are printed from.</summary>
    public class PaperSourceSettings : DocumentObject
    {
        public PaperSource FirstPagePaperSource { get { return GetValue(FirstPageProperty); } set { SetValue(FirstPageProperty, value); } }
        public PaperSource OtherPagesPaperSource { get { return GetValue(OtherPageProperty); } set { SetValue(OtherPageProperty, value); } }

        internal static readonly PropertyKey<PaperSource> FirstPageProperty = CreateProperty<PaperSourceSettings, PaperSource>(s => s.FirstPagePaperSource);
        internal static readonly PropertyKey<PaperSource> OtherPageProperty = CreateProperty<PaperSourceSettings, PaperSource>(s => s.OtherPagesPaperSource);
    }

    /// <summary>The DEVMODE paper source (dmDefaultSource) codes.</summary>
    internal enum DmPaperSourceKind
    {
        Manual = 4,
        ManualEnvelope = 6,
        Automatic = 7,
        Tractor = 8,
        Cassette = 14,
    }
}
