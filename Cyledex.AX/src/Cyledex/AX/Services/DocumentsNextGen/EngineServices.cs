using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.Toolkit.Fonts;
using Cyledex.Xml.XPath;
using Contract = Cyledex.AX.Services.Contracts.Documents.NextGen;
using NextGenContext = Cyledex.AX.Services.Contracts.Documents.NextGen.CompositionRoot.DocumentsBootstrapperContext;

namespace Cyledex.AX.Services.DocumentsNextGen
{
    /// <summary>
    /// The fonts of the NextGen engine: the embedded base fonts (under their family names) and the
    /// host's custom fonts.
    /// </summary>
    internal sealed class FontService : Contract.Fonts.IFontService
    {
        private readonly NextGenContext _context;
        private long _loadElapsedMilliseconds;

        public FontService(NextGenContext context)
        {
            _context = context;
        }

        public void ReloadFonts()
        {
            Stopwatch watch = Stopwatch.StartNew();
            IEnumerable<FontSourceDto> custom = _context.FontSourceProvider.GetCustomBlobStorageFonts(null).Concat(_context.FontSourceProvider.GetAotResourceFonts(null));
            FontManager.SetFontsSources(DocPdfFontResolver.GetFontResolver().GetAllFonts().Select(f => (FontSourceBase)new NamedMemoryFontSource(f.FamilyName, f.Data))
                .Concat(custom.Select(f => new MemoryFontSource(f.Bytes, f.Name))).ToArray());
            // The font manager reads the sources when first asked for its families.
            _ = FontManager.RegisteredFontFamilies;
            _loadElapsedMilliseconds = watch.ElapsedMilliseconds;
        }

        public string GetLoadedFontsReport() =>
            string.Join(Environment.NewLine, FontManager.RegisteredFontFamilies.OrderBy(f => f.Name)
                .Select(f => f.Name + ": " + string.Join(", ", f.PhysicalTypefaces.Select(t => t.Name))));

        public bool IsValidFont(BinaryPayload font)
        {
            using (var buffer = new MemoryStream())
            {
                font.WriteTo(buffer);
                try
                {
                    return FontFile.CreateAllTypefaces(new List<RecordSource>(), buffer.ToArray(), new MemoryFontSource(buffer.ToArray())) > 0;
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
    /// XPath over the data sections of a data source package, with the NextGen engine's XPath
    /// executor and extension functions.
    /// </summary>
    internal sealed class XPathService : XPathSessionService, Contract.IXPathService
    {
        private readonly XPathExecutor _executor = new XPathExecutor(false);

        protected override object Evaluate(DataSourcePackageXml package, XPathLabelCallback labels, XmlElement data, string expression, out string errMsg)
        {
            object value = _executor.XPathEvaluate(new BindingContext(package, labels, expression), data, expression, out IReadOnlyCollection<XPathExecutionError> errors);
            errMsg = errors?.Count > 0 ? string.Join(Environment.NewLine, errors.Select(e => e.Message)) : null;
            return value;
        }

        /// <summary>
        /// What the extension functions see: the package's data sections as data sources, and the
        /// host's labels.
        /// </summary>
        private sealed class BindingContext : IBindingContext
        {
            private readonly DataSourcePackageXml _package;
            private readonly XPathLabelCallback _labels;

            public BindingContext(DataSourcePackageXml package, XPathLabelCallback labels, string expression)
            {
                _package = package;
                _labels = labels;
                BindingId = expression;
            }

            public string BindingId { get; }

            public (bool hasValue, bool hasPreviousValue, XmlElement value) TryGetDataSourceValue(string dataSourceName)
            {
                XmlElement data = _package.GetData(dataSourceName);
                return (data != null, data != null, data);
            }

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetDataContextValue(int ancestorLevel) => (false, false, null);

            public (bool hasValue, object value) TryGetVariableValue(string variableName) => (false, null);

            public bool TryResolveLabelTranslation(string labelCode, out string labelTranslation)
            {
                labelTranslation = _labels?.ProvideLabel(labelCode);
                return labelTranslation != null;
            }

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetCurrentlyProcessedListOrGroupElementResultingCollection() => (false, false, null);

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetLastProcessedListOrGroupElementResultingCollection() => (false, false, null);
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
