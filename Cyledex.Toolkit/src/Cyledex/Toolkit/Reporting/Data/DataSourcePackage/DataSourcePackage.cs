using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Presentation;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.PowerFx;
using System.Runtime.InteropServices;
using System.Globalization;
using Cyledex.Diagnostics;
using System.IO;
using Cyledex.Toolkit.PowerFx.Functions;
using Microsoft.PowerFx;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  /// <summary>
  /// Represents a collection of data sources and customization settings for report design.
  /// </summary>
  [ComVisible(true)]

  public class DataSourcePackage : ICloneable
  {
    #region Fields

    private System.Globalization.CultureInfo _culture;
    private ScriptingLanguage _scriptingLanguage;
    private readonly DataSourceCollection _dataSources;
    private readonly ApplicationPropertyCollection _applicationProperties;
    private readonly LabelCollection _labels;
    private readonly List<CultureInfo> _previewCultures;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSourcePackage"/> class.
    /// </summary>
    public DataSourcePackage()
      : this(true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSourcePackage"/> class.
    /// </summary>
    internal DataSourcePackage(bool initDefaults)
    {
      // PowerFx is the default language; ValidatePackageSchema allows HDM and XML schemas only
      // under PowerFx.
      this.ScriptingLanguage = ScriptingLanguage.PowerFx;
      _dataSources = new DataSourceCollection();
      _applicationProperties = new ApplicationPropertyCollection();
      _labels = new LabelCollection();
      _previewCultures = new List<CultureInfo>();

      if (initDefaults)
        this.InitializeDefaults();
    }

    /// <summary>
    /// Gets or sets the culture to be used by the template report.
    /// </summary>
    public CultureInfo Culture
    {
      get { return _culture; }
      set { _culture = value; }
    }

    /// <summary>
    /// Gets or sets the scripting language to be used by the template report.
    /// </summary>
    public ScriptingLanguage ScriptingLanguage
    {
      get { return _scriptingLanguage; }
      set { _scriptingLanguage = value; }
    }

    /// <summary>
    /// Gets the collection of all <see cref="DataSource"/> objects for the report template.
    /// </summary>
    public DataSourceCollection DataSources
    {
      get { return _dataSources; }
    }

    /// <summary>
    /// Gets the collection of all application properties for the report.
    /// </summary>
    public ApplicationPropertyCollection ApplicationProperties
    {
      get { return _applicationProperties; }
    }

    /// <summary>
    /// Gets the collection of all <see cref="Label"/> objects for the report.
    /// </summary>
    public LabelCollection Labels
    {
      get { return _labels; }
    }

    /// <summary>
    /// Gets the preview cultures.
    /// </summary>
    public List<CultureInfo> PreviewCultures
    {
      get { return _previewCultures; }
    }

    /// <summary>
    /// Loads a data source package from the specified path.
    /// </summary>
    /// <param name="filePath">The file path to load the data source package from.</param>
    /// <returns>The loaded data source package.</returns>
    public static DataSourcePackage Load(string filePath)
    {
      using (var fileStream = File.OpenRead(filePath))
      {
        return Load(fileStream);
      }
    }

    /// <summary>
    /// Loads a data source package from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to load the data source package from.</param>
    /// <returns>The loaded data source package.</returns>
    public static DataSourcePackage Load(Stream stream)
    {
      return LoadWithFormat(stream, out _);
    }

    /// <summary>
    /// Reports which reader was used, based on the root element name.
    /// </summary>
    internal static DataSourcePackage LoadWithFormat(Stream stream, out LoadFormat packageFormat)
    {
      XElement xDataSourcePackage;
      try
      {
        // Any parse failure is rethrown with a message about invalid XML, and the original
        // exception is kept as the inner one.
        xDataSourcePackage = XElement.Load(stream);
      }
      catch (Exception ex)
      {
        throw new Exception("The provided XML is not valid. " + ex.Message, ex);
      }

      // The root element name decides which reader is used; any other name throws below.
      if (xDataSourcePackage.Name == LegacyNames.PackageElementNames.PackageRoot)
      {
        packageFormat = LoadFormat.Legacy;
        return DataSourcePackageReader.ReadDataSourcePackage(xDataSourcePackage);
      }

      if (xDataSourcePackage.Name == ModernNames.PackageNames.RootElement)
      {
        packageFormat = LoadFormat.Terse;
        return DataSourcePackageReader2.Read(xDataSourcePackage);
      }

      throw new Exception("The XML may not be a valid save file produced by the Cyledex Data Source Package Editor. Please provide the correct source.");
    }

    /// <summary>
    /// Saves the <c>DataSourcePackage</c> object into a stream.
    /// </summary>
    /// <param name="stream">The stream to save the <c>DataSourcePackage</c> object to.</param>
    public void Save(Stream stream)
    {
      this.Save(stream, useLegacyFormat: false, useTerseFormatting: true);
    }

    internal void Save(Stream stream, bool useLegacyFormat, bool useTerseFormatting)
    {
      // Validation runs first, so an unsupported schema throws before anything is written.
      ValidatePackageSchema();
      XElement xDataSourcePackage;
      if (useLegacyFormat)
        xDataSourcePackage = LegacyPackageWriter.BuildPackageXml(this);
      else
        xDataSourcePackage = DataSourcePackageSerializer.SerializePackage(this);

      Save(xDataSourcePackage, stream, useTerseFormatting);
    }

    private void Save(XElement xml, Stream stream, bool useTerseFormatting)
    {
      // CloseOutput is false, so the caller's stream stays open after the writer is disposed.
      var xmlWriterSettings = new XmlWriterSettings()
      {
        Encoding = System.Text.Encoding.UTF8,
        NamespaceHandling = NamespaceHandling.OmitDuplicates,
        CloseOutput = false
      };

      if (useTerseFormatting)
      {
        xmlWriterSettings.Indent = false;
      }
      else
      {
        xmlWriterSettings.Indent = true;
        xmlWriterSettings.IndentChars = "  ";
      }

      using (var writer = XmlWriter.Create(stream, xmlWriterSettings))
      {
        xml.Save(writer);
      }
    }

    /// <summary>
    /// Clones this data source package.
    /// </summary>
    /// <returns>The clone.</returns>
    object ICloneable.Clone()
    {
      return this.CopyPackage();
    }

    internal DataSourcePackage CopyPackage()
    {
      // initDefaults is false so that defaults do not get in ahead of the copied content.
      var result = new DataSourcePackage(initDefaults: false);

      result.Culture = this.Culture;
      result.ScriptingLanguage = this.ScriptingLanguage;

      foreach (var dataSource in this.DataSources)
        result.DataSources.Add(dataSource.CreateCopy());

      // Properties are shared, not cloned, which is fine because ApplicationProperty cannot be
      // changed.
      foreach (var applicationProperty in this.ApplicationProperties)
        result.ApplicationProperties.Add(applicationProperty);

      foreach (var label in this.Labels)
        result.Labels.Add(label.Clone());

      // Cultures are shared by reference.
      foreach (var previewCulture in this.PreviewCultures)
        result.PreviewCultures.Add(previewCulture);

      return result;
    }

    private void InitializeDefaults()
    {
    }

    private void ValidatePackageSchema()
    {
      // Data sources without a schema are skipped. An allowed schema goes on to the next data
      // source; any other schema, or any other language, reaches the throw below.
      foreach (var dataSource in this.DataSources)
      {
        if (dataSource.Schema != null)
        {
          switch (this.ScriptingLanguage)
          {
            // XPath packages (and older ones that name no language) hold XML schemas only.
            case ScriptingLanguage.NotSpecified:
            case ScriptingLanguage.XPath:
              {
                if (dataSource.Schema is XmlDataSourceSchema)
                  continue;
                else
                  break;
              }
            case ScriptingLanguage.PowerFx:
              {
                if (dataSource.Schema is HdmDataSourceSchema or XmlDataSourceSchema)
                  continue;
                else
                  break;
              }
          }

          throw new Exception(string.Format("The schema type '{0}' is not supported when scripting language is set to '{1}'.",
            dataSource.Schema.GetType().Name, this.ScriptingLanguage));
        }
      }
    }
  }
}
