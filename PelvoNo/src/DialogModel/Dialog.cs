/*
 * Describes each installer page as a Dialog that holds the view type to show. The shared static
 * instances name the pages, and each one builds its view on first access and then reuses it.
 */
using System;
using PelvoNo.UserInterface;

namespace PelvoNo.DialogModel
{
    public class Dialog : NotifyPropertyChangedObject
    {
        public Dialog(Type viewType)
        {
            ViewType = viewType;
        }
        
        public static readonly Dialog Welcome = new Dialog(typeof(WelcomeDialogView));
        public static readonly Dialog Eula = new Dialog(typeof(EulaDialogView));
        public static readonly Dialog InstallDir = new Dialog(typeof(InstallDirDialogView));
        public static readonly Dialog ReadyToInstall = new Dialog(typeof(ReadyToInstallDialogView));
        public static readonly Dialog Progress = new Dialog(typeof(ProgressDialogView));
        public static readonly Dialog Exit = new Dialog(typeof(ExitDialogView));
        public static readonly Dialog Error = new Dialog(typeof(ErrorDialogView));
        public static readonly Dialog UninstallOlderVersionFirst = new Dialog(typeof(UninstallOlderVersionFirstDialogView));

        private DialogView _view;

		public virtual string Name
		{
			get
			{
				// Returns the runtime type's full name, so every plain Dialog reports the same
				// name; a subclass can override it.
				return GetType().FullName;
			}
		}

        public Type ViewType { get; private set; }
        
        public DialogView View
        {
            get
            {
                if (_view == null)
                {
                    // ViewType must have a public parameterless constructor and derive from
                    // DialogView, otherwise the creation or the cast throws.
                    _view = (DialogView)Activator.CreateInstance(ViewType);
                }
                return _view;
            }
        }
    }
}
