using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using TypeInfo = Cyledex.ClrTypeSystem.Metadata.TypeInfo;
using MemberInfo = Cyledex.ClrTypeSystem.Metadata.MemberInfo;
using System.Text;
using System.Xml.Linq;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;
using Cyledex.ReportingServices.Client.DrsServiceReference;
using Cyledex.Xml;
using FieldInfo = Cyledex.CyledexTypeSystem.Metadata.FieldInfo;

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    /// <summary>An XPath binding checked against the XML schema (DXS) of its source: path steps select child elements
    /// ("a/b"), attributes ("@c"), the parent ("..") or all children ("*"); an XPath function yields a simple value.</summary>
    internal class Binding : BindingBase<Binding>
    {
        public Binding(IElement element) : base(element)
        {
        }

        public override DataKind DataKind => DataKind.Xml;

        protected override SchemaObject OnGetResult()
        {
            if (Source == null)
                return SchemaObject.Null;
            var origin = Source.SchemaObject.OriginDataSource;
            if (Source.SchemaObject.IsErroneous)
                return SchemaObject.Erroneous(origin, "Binding source is erroneous.");
            var nodes = Source.SchemaObject.AsDXS();
            if (nodes == null || string.IsNullOrEmpty(Path))
                return Source.SchemaObject;

            int bracket = Path.IndexOf('(');
            if (bracket > 0 && !Path.Substring(0, bracket).Contains("/"))
            {
                string function = Path.Substring(0, bracket).Trim();
                Type type = function == "count" || function == "sum" || function == "number" ? typeof(double)
                    : function == "boolean" || function == "not" || function == "contains" || function == "starts-with" ? typeof(bool) : typeof(string);
                return SchemaObject.Valid(origin, new DxsObject[] { new DxsValue { DataType = type } });
            }

            IEnumerable<DxsObject> current = nodes;
            foreach (string rawStep in Path.Split('/'))
            {
                string step = rawStep.Contains("[") ? rawStep.Substring(0, rawStep.IndexOf('[')) : rawStep;
                if (step == "" || step == ".")
                    continue;
                var elements = current.OfType<DxsElement>();
                if (step == "..")
                    current = current.OfType<DxsNode>().Select(n => n.Parent).Where(p => p != null).Distinct().ToArray();
                else if (step == "*")
                    current = elements.SelectMany(e => e.Children).ToArray();
                else if (step.StartsWith("@"))
                    current = elements.SelectMany(e => e.Attributes).Where(a => a.QualifiedName == step.Substring(1) || step == "@*").ToArray();
                else
                    current = elements.SelectMany(e => e.Children).Where(c => c.QualifiedName == step).ToArray();
                if (!current.Any())
                    return SchemaObject.Erroneous(origin, string.Format("The step '{0}' of the path '{1}' selects nothing.", rawStep, Path));
            }
            return SchemaObject.Valid(origin, current);
        }
    }

    /// <summary>Sample XML a data source previews with, and where it came from.</summary>
    internal class PreviewData : IPreviewData
    {
        private XElement _sampleXml;

        public event PropertyChangedEventHandler PropertyChanged;

        public XElement SampleXml
        {
            get { return _sampleXml; }
            set
            {
                _sampleXml = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SampleXml)));
            }
        }

        public string SampleXmlUrl { get; set; }

        public object Data => SampleXml;

        public void Serialize(XElement previewDataXElement)
        {
            if (SampleXmlUrl != null)
                previewDataXElement.AddAttribute("Url", SampleXmlUrl);
            if (SampleXml != null)
                previewDataXElement.Add(new XElement(SampleXml));
        }

        public void Deserialize(XElement previewDataXElement)
        {
            SampleXmlUrl = previewDataXElement.GetAttributeString("Url");
            _sampleXml = previewDataXElement.Elements().FirstOrDefault();
        }

        public void Dispose()
        {
        }
    }
}

namespace Cyledex.Word.AddIn.Model.Data.CyledexObject
{
    /// <summary>A binding to a type-system (DTS) type: the path names fields, one level per '.'.</summary>
    internal class Binding : BindingBase<Binding>
    {
        public Binding(IElement element) : base(element)
        {
        }

        public override DataKind DataKind => DataKind.DtsObject;

        protected override SchemaObject OnGetResult()
        {
            if (Source == null)
                return SchemaObject.Null;
            var origin = Source.SchemaObject.OriginDataSource;
            if (Source.SchemaObject.IsErroneous)
                return SchemaObject.Erroneous(origin, "Binding source is erroneous.");
            TypeBase type = Source.SchemaObject.AsDtsType();
            if (type == null || string.IsNullOrEmpty(Path))
                return Source.SchemaObject;
            foreach (string part in Path.Split('.'))
            {
                var field = (type as ComplexTypeBase)?.TryGetField(part);
                if (field == null)
                    return SchemaObject.Erroneous(origin, string.Format("Type '{0}' does not define field '{1}'.", type.Name, part));
                type = field.FieldType;
            }
            return SchemaObject.Valid(origin, type);
        }
    }

    /// <summary>
    /// The type-system schema of a data source: a type read from a .dds file, taken from a .NET type, or the result
    /// type of a DRS query (with the query's parameters). Kept as the type manager's XML and the type's full name.
    /// </summary>
    internal class Schema : SchemaBase<Schema>
    {
        private TypeManager _typeManager = new TypeManager();
        private string _typeFullName;
        private bool _makeItList;

        public Schema(DataSource ownerDataSource) : base(ownerDataSource)
        {
        }

        public TypeBase DtsType => _typeFullName == null ? null : _typeManager.GetTypeByFullName(_typeFullName);

        public bool MakeItList
        {
            get { return _makeItList; }
            set
            {
                _makeItList = value;
                OnPropertyChanged(nameof(MakeItList));
            }
        }

        public TypeBase ResultingDtsType => DtsType == null ? null : MakeItList ? _typeManager.GetOrAddListType(DtsType) : DtsType;

        public override SchemaObject SchemaObject => SchemaObject.Valid(OwnerDataSource, ResultingDtsType);

        public override string InputSchemaFilePath => null;

        /// <summary>The DRS query the schema came from (null for the other origins).</summary>
        public DrsQuery DrsQueryInfo { get; private set; }

        private static Schema Create(DataSource dataSource, TypeManager typeManager, string typeFullName)
        {
            return new Schema(dataSource) { _typeManager = typeManager, _typeFullName = typeFullName };
        }

        public static Schema CreateFromDdsFormat(DataSource dataSource, byte[] data)
        {
            var root = XElement.Parse(Encoding.UTF8.GetString(data));
            var typeManager = new TypeManager();
            typeManager.DeserializeFromXml(root.Elements().First());
            return Create(dataSource, typeManager, root.GetAttributeString("Type"));
        }

        public byte[] SaveToDdsFormat()
        {
            var root = new XElement("DtsSchema", new XAttribute("Type", _typeFullName), _typeManager.SerializeToXml());
            return Encoding.UTF8.GetBytes(root.ToString());
        }

        public static Schema CreateFromDotNetAssemblyType(DataSource dataSource, TypeBase dtsType)
        {
            return Create(dataSource, dtsType.OwnerTypeManager, dtsType.FullName);
        }

        public static Schema CreateFromDrsQueryInfo(DataSource dataSource, QueryMetadata queryMetadata)
        {
            var typeManager = new TypeManager();
            typeManager.DeserializeFromXml(XElement.Parse(queryMetadata.Types));
            var schema = Create(dataSource, typeManager, queryMetadata.ResultTypeFullName);
            schema.DrsQueryInfo = new DrsQuery(queryMetadata.QueryId, typeManager, queryMetadata.Parameters);
            return schema;
        }

        public override void Serialize(XElement schemaXElement)
        {
            schemaXElement.AddAttribute("Type", _typeFullName);
            if (_makeItList)
                schemaXElement.AddAttribute("MakeItList", true);
            if (DrsQueryInfo != null)
            {
                schemaXElement.AddAttribute("QueryId", DrsQueryInfo.QueryId);
                foreach (var parameter in DrsQueryInfo.Parameters)
                    schemaXElement.Add(new XElement("Parameter", new XAttribute("Name", parameter.Name), new XAttribute("Type", parameter.FieldType.FullName)));
            }
            schemaXElement.Add(_typeManager.SerializeToXml());
        }

        public override void Deserialize(XElement schemaXElement)
        {
            _typeFullName = schemaXElement.GetAttributeString("Type");
            _makeItList = schemaXElement.GetAttributeBoolean("MakeItList") ?? false;
            _typeManager = new TypeManager();
            _typeManager.DeserializeFromXml(schemaXElement.Elements().Last());
            var queryId = schemaXElement.GetAttributeInteger("QueryId");
            if (queryId != null)
                DrsQueryInfo = new DrsQuery(queryId.Value, _typeManager, schemaXElement.Elements("Parameter")
                    .Select(p => new QueryParameterInfo { Name = p.GetAttributeString("Name"), TypeFullName = p.GetAttributeString("Type") }).ToArray());
        }

        /// <summary>A DRS query: its id and its parameters as fields of the query's types.</summary>
        internal class DrsQuery
        {
            public DrsQuery(int queryId, TypeManager typeManager, QueryParameterInfo[] parameters)
            {
                QueryId = queryId;
                var parametersType = typeManager.AddComplexType("Parameters" + queryId, "drs.query.parameters");
                foreach (var parameter in parameters ?? new QueryParameterInfo[0])
                    parametersType.AddField(parameter.Name, typeManager.GetTypeByFullName(parameter.TypeFullName));
                Parameters = parametersType.Fields;
            }

            public int QueryId { get; private set; }

            public FieldInfo[] Parameters { get; private set; }
        }
    }
}

namespace Cyledex.Word.AddIn.Model.Data.DotNetObject
{
    /// <summary>The .NET schema of a data source: a type of an assembly file (kept by the assembly's path and the type's name), or a list of it.</summary>
    internal class Schema : SchemaBase<Schema>
    {
        private AssemblyInfo _assembly;
        private string _typeFullName;
        private bool _makeItList;
        private string _errorMessage;

        public Schema(DataSource ownerDataSource) : base(ownerDataSource)
        {
        }

        public string NetTypeAssemblyPath { get; private set; }

        public bool MakeItList
        {
            get { return _makeItList; }
            set
            {
                _makeItList = value;
                OnPropertyChanged(nameof(MakeItList));
            }
        }

        public TypeInfo NetType => _assembly?.Types.FirstOrDefault(t => t.FullName == _typeFullName);

        public TypeInfo ResultingNetType => NetType == null ? null : MakeItList ? _assembly.GetListType(NetType) : NetType;

        public override SchemaObject SchemaObject => _errorMessage != null ? SchemaObject.Erroneous(OwnerDataSource, _errorMessage) : SchemaObject.Valid(OwnerDataSource, ResultingNetType);

        public override string InputSchemaFilePath => NetTypeAssemblyPath;

        public static Schema CreateFromAssemblyType(DataSource dataSource, TypeInfo type, AssemblyInfo assembly)
        {
            var schema = new Schema(dataSource)
            {
                _assembly = assembly,
                _typeFullName = type.FullName,
                NetTypeAssemblyPath = UtilityMethods.GetRelativePathFromAbsolute(assembly.FilePath, dataSource.OwnerAddInDocument.DocumentFilePath)
            };
            schema.StartWatchingForAssemblyFileChange();
            return schema;
        }

        /// <summary>Reads the assembly file again.</summary>
        public override void RefreshSchema()
        {
            try
            {
                _assembly = AssemblyInfoLoader.LoadFrom(UtilityMethods.GetAbsolutePath(NetTypeAssemblyPath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath));
                _errorMessage = NetType == null ? string.Format("Type '{0}' is not in the assembly '{1}'.", _typeFullName, NetTypeAssemblyPath) : null;
            }
            catch (Exception ex)
            {
                _errorMessage = string.Format("The assembly '{0}' could not be loaded: {1}", NetTypeAssemblyPath, ex.Message);
            }
            OnPropertyChanged("");
        }

        public override void Serialize(XElement schemaXElement)
        {
            schemaXElement.AddAttribute("AssemblyPath", NetTypeAssemblyPath);
            schemaXElement.AddAttribute("Type", _typeFullName);
            if (_makeItList)
                schemaXElement.AddAttribute("MakeItList", true);
        }

        public override void Deserialize(XElement schemaXElement)
        {
            NetTypeAssemblyPath = schemaXElement.GetAttributeString("AssemblyPath");
            _typeFullName = schemaXElement.GetAttributeString("Type");
            _makeItList = schemaXElement.GetAttributeBoolean("MakeItList") ?? false;
            RefreshSchema();
            StartWatchingForAssemblyFileChange();
        }
    }
}

namespace Cyledex.ClrTypeSystem.Metadata
{
    /// <summary>The public types of an assembly file and the types their members use, described by <see cref="TypeInfo"/>.</summary>
    [Serializable]
    public class AssemblyInfo : INetTypeManager
    {
        private readonly List<TypeInfo> _types = new List<TypeInfo>();

        public string FilePath { get; internal set; }

        public string FullName { get; internal set; }

        /// <summary>The assembly's own public types.</summary>
        public IEnumerable<TypeInfo> Types => _types.Where(t => t.AssemblyFullName == FullName);

        public TypeInfo GetTypeById(int typeId) => _types.FirstOrDefault(t => t.Id == typeId);

        internal TypeInfo GetListType(TypeInfo itemType)
        {
            var listType = _types.FirstOrDefault(t => t.IsCollection && t.CollectionItemTypeId == itemType.Id && t.Name == "List`1");
            if (listType != null)
                return listType;
            listType = new TypeInfo(this)
            {
                Id = _types.Count + 1,
                Name = "List`1",
                FullName = "System.Collections.Generic.List`1[" + itemType.FullName + "]",
                Namespace = "System.Collections.Generic",
                Kind = TypeKind.Class,
                IsCollection = true,
                CollectionItemTypeId = itemType.Id
            };
            _types.Add(listType);
            return listType;
        }

        internal TypeInfo Describe(Type type)
        {
            var existing = _types.FirstOrDefault(t => t.FullName == type.FullName && t.AssemblyFullName == type.Assembly.FullName);
            if (existing != null)
                return existing;
            var info = new TypeInfo(this)
            {
                Id = _types.Count + 1,
                AssemblyName = type.Assembly.GetName().Name,
                AssemblyFullName = type.Assembly.FullName,
                Name = type.Name,
                FullName = type.FullName ?? type.Name,
                Namespace = type.Namespace,
                Kind = type.IsEnum ? TypeKind.Enum : type.IsInterface ? TypeKind.Interface : typeof(Delegate).IsAssignableFrom(type) ? TypeKind.Delegate : type.IsValueType ? TypeKind.Structure : TypeKind.Class,
            };
            _types.Add(info);
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            info.IsNumber = underlying.IsPrimitive && underlying != typeof(bool) && underlying != typeof(char) || underlying == typeof(decimal);
            info.IsSimple = info.IsNumber || underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(DateTime) || underlying == typeof(byte[]) || underlying == typeof(Guid);
            if (info.IsSimple)
                return info;
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                info.IsCollection = true;
                info.CollectionItemTypeId = Describe(type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object)).Id;
                return info;
            }
            foreach (var member in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).Cast<System.Reflection.MemberInfo>()
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance)))
            {
                var memberType = Describe((member as PropertyInfo)?.PropertyType ?? ((System.Reflection.FieldInfo)member).FieldType);
                info.Members.Add(new MemberInfo(this, info)
                {
                    Name = member.Name,
                    Kind = member is PropertyInfo ? MemberKind.Property : MemberKind.Field,
                    TypeId = memberType.Id,
                    IsCollection = memberType.IsCollection
                });
            }
            return info;
        }
    }

    public static class AssemblyInfoLoader
    {
        /// <summary>Reads the public types of an assembly file.</summary>
        public static AssemblyInfo LoadFrom(string filePath)
        {
            var assembly = Assembly.LoadFrom(filePath);
            var info = new AssemblyInfo { FilePath = Path.GetFullPath(filePath), FullName = assembly.FullName };
            foreach (var type in assembly.GetExportedTypes().Where(t => !t.IsGenericTypeDefinition))
                info.Describe(type);
            return info;
        }
    }
}

namespace Cyledex.ClrTypeSystem.Metadata.Converters
{
    /// <summary>Maps a described .NET type to the type system through Cyledex's DotNetToDtsConverter, on the type loaded from its assembly.</summary>
    public static class ClrToDtsConverter
    {
        public static TypeBase MapFromClrTypeInfo(TypeInfo typeInfo)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == typeInfo.AssemblyFullName) ?? Assembly.Load(typeInfo.AssemblyFullName);
            ConversionError[] errors;
            return new DotNetToDtsConverter(new TypeManager()).GetDtsTypeForDotNetType(assembly.GetType(typeInfo.FullName, true), out errors);
        }
    }
}

namespace Cyledex.ClrTypeSystem.Implementation.Types { }
namespace Cyledex.Word.AddIn.Model.Data.Dts { }
namespace Cyledex.Word.AddIn.Model.Data.Net { }
namespace Cyledex.Word.AddIn.View.ElementViews { }
namespace Cyledex.Word.AddIn.ViewModel { }
namespace Cyledex.Word.AddIn.Utils { }
namespace Cyledex.Word.AddIn.UI { }
namespace Cyledex.Word.AddIn.Sys { }
namespace Cyledex.Word.AddIn.Resources { }
namespace Cyledex.Word.Interop { }
namespace Cyledex.Utility { }
namespace Cyledex.ReportingServices.Client.Model { }
