/*
 * Base class for data source schemas that can watch the file they are built from. Once a subclass
 * starts watching, each file event is marshalled to the document's WPF dispatcher, where it
 * restarts a two-second timer. When the timer finally ticks, the user is asked whether to refresh,
 * and on yes RefreshSchema runs, which does nothing unless overridden.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using System.IO;
using System.Windows.Threading;

namespace Cyledex.Word.AddIn.Model.Data
{
    internal abstract class SchemaBase<T> : BusinessObject<T>, ISchema
        where T : SchemaBase<T>
    {
        private FileSystemWatcher _fileWatcher;
        private DispatcherTimer _schemaRefreshTimer;

        #region Constructor
        protected SchemaBase(DataSource ownerDataSource)
        {
            OwnerDataSource = ownerDataSource;
            _fileWatcher = new System.IO.FileSystemWatcher();
            // Only last-write changes are reported, and Created and Changed share one handler.
            _fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            _fileWatcher.Created += OnAssemblyCreatedOrModified;
            _fileWatcher.Changed += OnAssemblyCreatedOrModified;

            _schemaRefreshTimer = new System.Windows.Threading.DispatcherTimer();
            // The interval debounces bursts of writes. Each event restarts the timer, so three
            // writes 0.5 s apart give a single prompt 2 s after the last one.
            _schemaRefreshTimer.Interval = TimeSpan.FromSeconds(2);
            _schemaRefreshTimer.Tick += SchemaRefreshTimer_Tick;
        }
        #endregion

        #region Schema Members
        public abstract SchemaObject SchemaObject { get; }

        public abstract string InputSchemaFilePath { get; }

        protected DataSource OwnerDataSource { get; private set; }

        public virtual void RefreshSchema()
        {
            
        }

        public virtual void Dispose()
        {
            _fileWatcher.EnableRaisingEvents = false;
            _fileWatcher.Dispose();
        }

        #endregion

        #region Assembly file change check
        protected void StartWatchingForAssemblyFileChange()
        {
            // Any failure while setting up the watcher is ignored, leaving the schema unwatched.
            try
            {
                if (string.IsNullOrEmpty(InputSchemaFilePath))
                {
                    return;
                }

                // Relative paths are resolved against the owning document's file path.
                string assemblyFilePath = UtilityMethods.GetAbsolutePath(InputSchemaFilePath, OwnerDataSource.OwnerAddInDocument.DocumentFilePath);

                //avoid processing web URLs
                try
                {
                    // Paths whose Uri has a host, such as web URLs or UNC paths, are not watched,
                    // and a path that Uri cannot parse is skipped as well.
                    if (!String.IsNullOrEmpty(new Uri(assemblyFilePath).Host))
                    {
                        return;
                    }
                }
                catch
                {
                    return;
                }

                if (!System.IO.File.Exists(assemblyFilePath))
                {
                    return;
                }

                // The watcher is limited to this one file name within its folder.
                _fileWatcher.Path = Path.GetDirectoryName(assemblyFilePath);
                _fileWatcher.Filter = Path.GetFileName(assemblyFilePath);
                _fileWatcher.EnableRaisingEvents = true;
            }
            catch
            {
                //ignored
            }
        }

        protected void StopWatchingForAssemblyFileChange()
        {
            if (_fileWatcher == null)
            {
                return;
            }

            _fileWatcher.EnableRaisingEvents = false;
        }

        private void OnAssemblyCreatedOrModified(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises events on a worker thread, so Invoke runs the timer restart
            // on the WPF dispatcher that owns the DispatcherTimer.
            OwnerDataSource.OwnerAddInDocument.WpfDispatcher.Invoke(new Action(OnInputFileCreatedOrModified_Marshalled));
        }

        private void OnInputFileCreatedOrModified_Marshalled()
        {
            _schemaRefreshTimer.Stop();
            _schemaRefreshTimer.Start();
        }

        private void SchemaRefreshTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before the modal prompt so it cannot tick again while the
            // question is open.
            _schemaRefreshTimer.Stop();

            if (MessageBox.Show(string.Format("File '{0}' has changed. Do you want to refresh the schema for the data source '{1}'", InputSchemaFilePath, OwnerDataSource.Name), "Schema refresh", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                RefreshSchema();
            }
        }

        #endregion


        public abstract void Serialize(XElement schemaXElement);
        public abstract void Deserialize(XElement schemaXElement);
    }
}
