// The older reader's constructor moved into the built importer: ColorResolver's fields and constructor, moved out of
// DocumentConverter.ColorResolverAndBodyConverter.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build); the importer's ColorResolver is the same class.

internal sealed partial class DocumentImporter
{
    private sealed partial class ColorResolver
    {
        private DocumentImporter owner;
        private DocumentFormat.OpenXml.Drawing.Theme theme;
        private DocumentFormat.OpenXml.Drawing.FillStyleList fillStyles;
        private DocumentFormat.OpenXml.Drawing.LineStyleList lineStyles;

        public ColorResolver(DocumentImporter instance)
        {
            owner = instance;

            if (owner.MainPart.ThemePart != null && owner.MainPart.ThemePart.Theme != null)
            {
                theme = owner.MainPart.ThemePart.Theme;
                if (theme.ThemeElements != null)
                {
                    DocumentFormat.OpenXml.Drawing.FormatScheme formatScheme = theme.ThemeElements.FormatScheme;
                    if (formatScheme != null)
                    {
                        fillStyles = formatScheme.FillStyleList;
                        lineStyles = formatScheme.LineStyleList;
                    }
                }
            }
        }
    }
}
