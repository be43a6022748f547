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
        Upper = 1,
        Lower = 2,
        Middle = 3,
        Manual = 4,
        Envelope = 5,
        ManualEnvelope = 6,
        Automatic = 7,
        Tractor = 8,
        SmallFormat = 9,
        LargeFormat = 10,
        LargeCapacity = 11,
        Cassette = 14,
        FormSource = 15,
    }
}
