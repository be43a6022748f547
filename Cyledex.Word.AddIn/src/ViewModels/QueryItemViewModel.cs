using System.Linq;
using Cyledex.ReportingServices.Client.DrsServiceReference;

namespace Cyledex.Word.AddIn.ViewModels
{
    public class QueryItemViewModel : TreeNodeViewModelBase<QueryItemViewModel>
    {
        private QueryInfo _query;
        private QueryFolderInfo _queryFolder;

        public QueryItemViewModel(QueryFolderInfo rootQueryFolder)
            : this(rootQueryFolder, null)
        {
            IsRootQueryFolder = true;
        }

        private QueryItemViewModel(QueryFolderInfo queryFolder, QueryInfo query)
        {
            _queryFolder = queryFolder;
            _query = query;
            IsDummyRoot = _queryFolder != null;

            ModelObject = (object)_queryFolder ?? _query;

            IsExpanded = true;
            Refresh();
        }

        public bool IsRootQueryFolder { get; private set; }
        public bool IsQueryFolder { get { return _queryFolder != null; } }
        public bool IsQuery { get { return !IsQueryFolder; } }

        public QueryInfo Query { get { return _query; } }
        public QueryFolderInfo QueryFolder { get { return _queryFolder; } }
        
        public string Name
        {
            get
            {
                if (_queryFolder != null)
                    return _queryFolder.Name;

                return _query.Name;
            }
        }

        protected override void OnRefresh()
        {
            Children.Clear();
            if (IsQueryFolder)
            {
                foreach (var qf in _queryFolder.SubQueryFolders.OrderBy(qf => qf.Name))
                    Children.Add(new QueryItemViewModel(qf, null));

                foreach (var q in _queryFolder.Queries.OrderBy(q => q.Name))
                    Children.Add(new QueryItemViewModel(null, q));
            }
        }
    }
}
