// Plain stand-in for the VSTO runtime (Microsoft.Office.Tools.Common and its utilities), the host side of the add-ins:
// the add-in base class the host starts through IEntryPoint, custom task panes held in memory (showing them needs the
// real host), the factory, and the ribbon collection that finds the ribbon objects the add-in created.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    /// <summary>What the host calls on an add-in, in this order: Initialize, InitializeDataBindings, FinishInitialization (raises Startup), RequestService for the ribbon, and OnShutdown.</summary>
    public interface IEntryPoint
    {
        void Initialize();
        void InitializeDataBindings();
        void FinishInitialization();
        object RequestService(Guid serviceGuid);
        void OnShutdown();
    }
}

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane
    {
        private bool _visible;

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public event EventHandler VisibleChanged;

        public UserControl Control { get; }

        public string Title { get; }

        public object Window { get; }

        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;

        public int Width { get; set; }

        public int Height { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        internal CustomTaskPaneCollection() { }

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane) => _panes.Remove(customTaskPane);

        public void BeginInit() { }

        public void EndInit() { }

        public void Dispose() => _panes.Clear();
    }

    public class SmartTagCollection : IDisposable
    {
        internal SmartTagCollection() { }

        public void BeginInit() { }

        public void EndInit() { }

        public void Dispose() { }
    }

    /// <summary>The VSTO factory; the Word and Excel stand-ins derive their ApplicationFactory from it.</summary>
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent) => new CustomTaskPaneCollection();

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent) => new SmartTagCollection();

        public RibbonFactory GetRibbonFactory() => _ribbonFactory;
    }

    /// <summary>Base of the add-in class; the host hands the application objects out through the service provider (by their type).</summary>
    public abstract class AddInBase : IEntryPoint
    {
        private readonly Factory _factory;
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _factory = factory;
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        /// <summary>The stand-in host keeps no cached data.</summary>
        protected ICachedDataProvider DataHost => null;

        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)_serviceProvider.GetService(type);

        protected virtual void Initialize() { }

        protected virtual void InitializeDataBindings() { }

        protected virtual void FinishInitialization() { }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        protected void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        public void BeginInit() { }

        public void EndInit() { }

        void IEntryPoint.Initialize() => Initialize();

        void IEntryPoint.InitializeDataBindings() => InitializeDataBindings();

        void IEntryPoint.FinishInitialization() => FinishInitialization();

        object IEntryPoint.RequestService(Guid serviceGuid)
        {
            if (serviceGuid != typeof(IRibbonExtensibility).GUID) return null;
            var ribbon = CreateRibbonExtensibilityObject();
            if (ribbon != null) _factory.GetRibbonFactory().Ribbons.Add(ribbon);
            return ribbon;
        }

        void IEntryPoint.OnShutdown() => OnShutdown();
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
        internal readonly List<object> Ribbons = new List<object>();

        internal RibbonFactory() { }
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        protected RibbonCollectionBase(RibbonFactory factory) { _factory = factory; }

        public T GetRibbon<T>() => _factory.Ribbons.OfType<T>().FirstOrDefault();
    }
}
