extern alias legacy;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;
using legacy::Cyledex.Drawing;
using Contract = Cyledex.AX.Services.Contracts.Documents.Legacy;
using FontSource = legacy::FontSource;
using LegacyContext = Cyledex.AX.Services.Contracts.Documents.Legacy.CompositionRoot.DocumentsBootstrapperContext;
using XmlObjectModel = legacy::Cyledex.Documents.Reporting.XmlObjectModel;
using DocumentGenerator = legacy::Cyledex.Documents.Reporting.DocumentGenerator;

namespace Cyledex.AX.Services.DocumentsLegacy
{
    /// <summary>
    /// The fonts of the Legacy engine: this machine's fonts, with the embedded base fonts (under
    /// their family names) and the host's custom fonts over them.
    /// </summary>
    internal sealed class FontService : Contract.Fonts.IFontService
    {
        private readonly LegacyContext _context;
        private FontSource[] _loaded = Array.Empty<FontSource>();
        private long _loadElapsedMilliseconds;

        public FontService(LegacyContext context)
        {
            _context = context;
        }

        public void ReloadFonts()
        {
            Stopwatch watch = Stopwatch.StartNew();
            var custom = (_context.FontSourceProvider?.GetCustomBlobStorageFonts(null) ?? Array.Empty<Contracts.Fonts.FontSourceDto>())
                .Concat(_context.FontSourceProvider?.GetAotResourceFonts(null) ?? Array.Empty<Contracts.Fonts.FontSourceDto>());
            _loaded = DocPdfFontResolver.GetFontResolver().GetAllFonts().Select(f => new FontSource(f.FamilyName, f.Data))
                .Concat(custom.Select(f => new FontSource(f.Name, f.Bytes))).ToArray();
            FontManager.Use(new FontManager(FontManager.GetEmbedableFontManager(), _loaded));
            _loadElapsedMilliseconds = watch.ElapsedMilliseconds;
        }

        public string GetLoadedFontsReport() =>
            string.Join(Environment.NewLine, _loaded.Select(f => f.FontName() + ": " + FontFile.ReadFace(f.Bytes, null)?.Style).OrderBy(line => line));

        public bool IsValidFont(BinaryPayload font)
        {
            using (var buffer = new MemoryStream())
            {
                font.WriteTo(buffer);
                try
                {
                    return FontFile.ReadFace(buffer.ToArray(), null) != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public long GetFontsLoadElapsedTime() => _loadElapsedMilliseconds;
    }

    /// <summary>
    /// XPath over the data sections of a data source package, with the Legacy engine's XPath
    /// evaluation.
    /// </summary>
    internal sealed class XPathService : XPathSessionService, Contract.IXPathService
    {
        protected override object Evaluate(DataSourcePackageXml package, XPathLabelCallback labels, XmlElement data, string expression, out string errMsg)
        {
            try
            {
                errMsg = null;
                return new XmlObjectModel(new DocumentGenerator(null)).XPathEvaluate(data, data, expression);
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }
    }

    internal sealed class DiagnosticsService : Contract.Diagnostics.IDiagnosticsService
    {
        public DomainAssembliesDto GetDomainAssemblies() => DomainAssemblyReader.Read();
    }

    internal sealed class LicenseService : Contract.ILicenseService
    {
        public LicenseDataDto ParseLicense(BinaryPayload licenseXml) => LicenseReader.Parse(licenseXml);
    }
}
