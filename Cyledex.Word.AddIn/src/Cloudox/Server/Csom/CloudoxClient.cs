using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Cloudox.Server.Csom.CloudoxServiceReference;
using Cyledex.Word.AddIn.Model;

namespace Cloudox.Server.Csom
{
    /// <summary>Makes the client of the Cloudox storage service the CloudoxServiceUrl setting names.</summary>
    public static class CloudoxWebServiceProxy
    {
        public static ServiceClient Create() => new ServiceClient(Cyledex.Word.AddIn.Properties.Settings.Default.CloudoxServiceUrl);
    }
}

namespace Cloudox.Server.Csom.CloudoxServiceReference
{
    /// <summary>Calls the Cloudox storage service: each operation is a GET of serviceUrl + operation, answered with the result as XML.</summary>
    public class ServiceClient
    {
        private readonly string _serviceUrl;

        public ServiceClient(string serviceUrl)
        {
            _serviceUrl = serviceUrl.TrimEnd('/') + "/";
        }

        public FolderInfoResult GetStorageTree() => Call<FolderInfoResult>("GetStorageTree");

        public FileResult GetFile(StorageIdentifier identifier) => Call<FileResult>("GetFile?id=" + identifier.Id);

        private T Call<T>(string operation)
        {
            using (var web = new WebClient())
                return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(web.DownloadString(_serviceUrl + operation)));
        }
    }

    public class StorageIdentifier
    {
        public int Id { get; set; }
    }

    public class ResultBase
    {
        public bool Successful { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class FolderInfoResult : ResultBase
    {
        public FolderInfo Entity { get; set; }
    }

    public class FileResult : ResultBase
    {
        public File Entity { get; set; }
    }

    public class FolderInfo
    {
        public StorageIdentifier Identifier { get; set; }
        public StorageIdentifier ParentFolderIdentifier { get; set; }
        public string Name { get; set; }
        public FolderInfo[] SubFolders { get; set; }
        public FileInfo[] Files { get; set; }
    }

    public class FileInfo
    {
        public StorageIdentifier Identifier { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A stored file with its content.</summary>
    public class File : FileInfo
    {
        public byte[] Content { get; set; }
    }
}

namespace Cyledex.Word.AddIn.Model
{
    /// <summary>A template stored in Cloudox: code, name and description, and its folder.</summary>
    public class CloudoxTemplate : BusinessObject<CloudoxTemplate>
    {
        private string _code, _name, _description, _folderPath;
        private int? _folderId;

        public string Code { get { return _code; } set { _code = value; OnPropertyChanged(nameof(Code)); } }

        public string Name { get { return _name; } set { _name = value; OnPropertyChanged(nameof(Name)); } }

        public string Description { get { return _description; } set { _description = value; OnPropertyChanged(nameof(Description)); } }

        public int? FolderId { get { return _folderId; } set { _folderId = value; OnPropertyChanged(nameof(FolderId)); } }

        public string FolderPath { get { return _folderPath; } set { _folderPath = value; OnPropertyChanged(nameof(FolderPath)); } }
    }
}
