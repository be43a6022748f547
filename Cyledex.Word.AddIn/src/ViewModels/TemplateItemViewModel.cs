/*
 * Wraps a template folder tree for display, where each node holds either a folder or a template.
 * Building a node immediately builds its whole subtree through Refresh. A folder node lists its
 * subfolders sorted by name, then its templates sorted by name, each as a new child node. The
 * wrapped object is exposed as ModelObject, so the base FindByModelObject can locate the node for
 * a given folder or template.
 */
using System.Linq;
using Cyledex.ReportingServices.Client.DrsServiceReference;

namespace Cyledex.Word.AddIn.ViewModels
{
    public class TemplateItemViewModel : TreeNodeViewModelBase<TemplateItemViewModel>
    {
        public TemplateItemViewModel(TemplateFolderInfo rootTemplateFolder)
            : this(rootTemplateFolder, null) //initializes the ModelObject as TemplateFolderInfo
            {
                // This runs after the chained constructor has already called Refresh, so the flag
                // is still false while the tree is first built. Only the node built by this
                // constructor carries it.
                IsRootTemplateFolder = true;
            }

        private TemplateItemViewModel(TemplateFolderInfo templateFolder, TemplateInfo template)
        {
            _templateFolder = templateFolder;
            _template = template;
            //TemplateFolders folder is hidden by default
            IsDummyRoot = _templateFolder!=null;
            ModelObject = _templateFolder == null ? (object) _template : _templateFolder;
            IsExpanded = true;
            Refresh();
        }

        public bool IsRootTemplateFolder { get; private set; }

        private readonly TemplateInfo _template;
        private readonly TemplateFolderInfo _templateFolder;

      
        public bool IsTemplateFolder
        {
            get { return _templateFolder != null; }
        }

        public bool IsTemplate
        {
            get { return !IsTemplateFolder; }
        }

        public TemplateInfo Template
        {
            get { return _template; }
        }

        public TemplateFolderInfo TemplateFolder
        {
            get { return _templateFolder; }
        }

        public string Name
        {
            // A node built with neither a folder nor a template throws here, because IsTemplate is
            // then true but there is no template to read.
            get { return _templateFolder != null ? _templateFolder.Name : _template.Name; }
        }

        protected override void OnRefresh()
        {
            // The base Refresh has already cleared the children; clearing here also lets OnRefresh
            // start empty when it is called on its own.
            Children.Clear();

            if (IsTemplateFolder)
            {
                //add sub template folders - first
                foreach (var templateFolder in _templateFolder.SubTemplateFolders.OrderBy(tf => tf.Name))
                {
                    Children.Add(new TemplateItemViewModel(templateFolder, null));
                }

                //add templates - second
                foreach (
                    var templ in 
                    _templateFolder.Templates.OrderBy(t => t.Name))
                {
                    Children.Add(new TemplateItemViewModel(null, templ));
                }
            }
        }
    }
}
