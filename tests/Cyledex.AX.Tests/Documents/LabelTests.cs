using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Dynamics.Metadata;
using Cyledex.AX.Dynamics.Metadata.Model;
using Cyledex.AX.Framework.Collections;
using Xunit;

/// <summary>
/// Label search over a package folder laid out as the host's metadata service describes it.
/// </summary>
public class DocumentsLabelTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "labels-" + Guid.NewGuid().ToString("N"));

    public DocumentsLabelTests()
    {
        Bootstrapper.Reset();
        string folder = Directory.CreateDirectory(Path.Combine(_root, "FleetManagement", "Fleet", "AxLabelFile", "LabelResources", "en-US")).FullName;
        File.WriteAllText(Path.Combine(folder, "FLT.en-US.label.txt"), "Truck=Lorry\n ;A road vehicle\nCar=Automobile\nno label here\n");
    }

    public void Dispose()
    {
        Bootstrapper.Reset();
        Directory.Delete(_root, true);
    }

    [Fact]
    public void Labels_are_found_in_the_label_files_of_the_models()
    {
        var service = new DocLabelService(new Metadata(_root));

        DocLabelSearchResult lorry = service.FindLabels(new DocLabelSearchOptions { SearchText = "lorry" });
        DocLabel truck = Assert.Single(lorry.FoundLabels);
        Assert.Equal(("Truck", "A road vehicle", "@FLT:Truck"), (truck.LabelId, truck.Description, truck.ToLabelSearchID()));
        Assert.True(lorry.SearchSucceeded);
        Assert.Equal(2, lorry.TotalLabelsProcessed);

        Assert.Equal("Car", service.FindLabels(new DocLabelSearchOptions { SearchText = "@FLT:Car", FindOptions = DocLabelFindOptions.StartsWith }).FoundLabels.Single().LabelId);
        Assert.Empty(service.FindLabels(new DocLabelSearchOptions { SearchText = "lorry", Languages = { "de" } }).FoundLabels);
    }

    [Fact]
    public void Compiled_label_files_are_read_before_the_text_files()
    {
        string folder = Directory.CreateDirectory(Path.Combine(_root, "FleetManagement", "Resources", "en-US")).FullName;
        AssemblyBuilder library = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("FLT.resources"), AssemblyBuilderAccess.Save, folder);
        library.DefineDynamicModule("FLT.resources", "FLT.resources.dll").DefineResource("FLT.en-US.resources", "labels").AddResource("Truck", "Lorry (compiled)");
        library.Save("FLT.resources.dll");

        DocLabelSearchResult result = new DocLabelService(new Metadata(_root)).FindLabels(new DocLabelSearchOptions { SearchText = "lorry" });

        Assert.Equal("Lorry (compiled)", Assert.Single(result.FoundLabels).LabelText);
    }

    [Fact]
    public void A_missing_package_folder_ends_the_search_unsuccessfully()
    {
        DocLabelSearchResult result = new DocLabelService(new Metadata(Path.Combine(_root, "gone"))).FindLabels();

        Assert.False(result.SearchSucceeded);
        Assert.Contains("gone", result.ErrorMessage);
    }

    /// <summary>The host's metadata service: one model with one label file, in the given folder.</summary>
    private sealed class Metadata : IDocMetadataService
    {
        private readonly string _folder;

        public Metadata(string folder)
        {
            _folder = folder;
        }

        public string GetEnvironmentPackagesLocalFolder() => _folder;

        public DocModelCollection GetModels() =>
            new DocModelCollection { new DocModel(1, Guid.Empty, "Fleet", "Fleet", "", "FleetManagement", "", false, false, 0, 0, 0, 0) };

        public DocStringCollection GetLabelFiles(string modelName) => new DocStringCollection { "FLT_en-US" };

        public DocLabelFile GetLabelFile(string labelFile) => new DocLabelFile("FLT", "en-US", "FLT", "FLT.en-US.label.txt", "", false);
    }
}
