using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace Cyledex.ReportingServices.Client.DrsServiceReference
{
    /// <summary>
    /// Calls the DRS web service: each operation is a GET of http://host/DrsService/Operation answered with the
    /// result as XML. Windows sign-in sends the process credentials, user name sign-in sends them as Basic.
    /// </summary>
    public class CyledexServiceClient
    {
        private readonly DrsConnectionInfo _connection;

        public CyledexServiceClient(DrsConnectionInfo connection)
        {
            _connection = connection;
        }

        public ResultBase Connect()
        {
            return Call<ResultBase>("Connect");
        }

        public TemplateFolderInfoResult GetRootTemplateFolder()
        {
            return Call<TemplateFolderInfoResult>("GetRootTemplateFolder");
        }

        public TemplateFullInfoResult GetTemplateFullInfo(int templateId)
        {
            return Call<TemplateFullInfoResult>("GetTemplateFullInfo?templateId=" + templateId);
        }

        public QueryFolderInfoResult GetRootQueryFolder()
        {
            return Call<QueryFolderInfoResult>("GetRootQueryFolder");
        }

        public QueryMetadataResult GetQueryMetadata(int queryId)
        {
            return Call<QueryMetadataResult>("GetQueryMetadata?queryId=" + queryId);
        }

        private T Call<T>(string operation)
        {
            using (var web = new WebClient())
            {
                if (_connection.AuthenticationType == DrsAuthenticationType.Windows)
                    web.UseDefaultCredentials = true;
                else
                    web.Headers[HttpRequestHeader.Authorization] = "Basic " +
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(_connection.Username + ":" + _connection.Password));

                var xml = web.DownloadString("http://" + _connection.HostName + "/DrsService/" + operation);
                return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
            }
        }
    }

    public class ResultBase
    {
        public bool Successful { get; set; }

        public ErrorInfo Error { get; set; }
    }

    public class Result<T> : ResultBase
    {
        public T Entity { get; set; }
    }

    public class ErrorInfo
    {
        public string Message { get; set; }
    }

    public class TemplateFolderInfoResult : Result<TemplateFolderInfo> { }

    public class TemplateFullInfoResult : Result<TemplateFullInfo> { }

    public class QueryFolderInfoResult : Result<QueryFolderInfo> { }

    public class QueryMetadataResult : Result<QueryMetadata> { }

    public class TemplateFolderInfo
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string Name { get; set; }
        public TemplateFolderInfo[] SubTemplateFolders { get; set; }
        public TemplateInfo[] Templates { get; set; }
    }

    public class TemplateInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class TemplateFullInfo { }

    public class QueryFolderInfo
    {
        public string Name { get; set; }
        public QueryFolderInfo[] SubQueryFolders { get; set; }
        public QueryInfo[] Queries { get; set; }
    }

    public class QueryInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A query's result type (the type manager's XML and the type's full name) and its parameters.</summary>
    public class QueryMetadata
    {
        public int QueryId { get; set; }
        public string Types { get; set; }
        public string ResultTypeFullName { get; set; }
        public QueryParameterInfo[] Parameters { get; set; }
    }

    public class QueryParameterInfo
    {
        public string Name { get; set; }
        public string TypeFullName { get; set; }
    }
}
