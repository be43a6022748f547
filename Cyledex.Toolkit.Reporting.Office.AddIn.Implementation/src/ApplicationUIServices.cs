/*
 * Singleton exposing the application controller, its messenger, a stack of modal window view
 * models and synchronous execution on the UI dispatcher.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class ApplicationUIServices
    {
        public static ApplicationUIServices This { get; } = new ApplicationUIServices();

        public Stack<WindowFormViewModel> ModalWindowFormViewModels { get; } =
            new Stack<WindowFormViewModel>();

        /// <summary>
        /// Captured when the singleton is built, so it is the dispatcher of whichever thread first
        /// touches this class.
        /// </summary>
        private readonly Dispatcher _uiDispatcher = Dispatcher.CurrentDispatcher;

        private ApplicationUIServices()
        {
        }

        public OfficeApplicationController ApplicationController => OfficeApplicationController.This;

        public WeakReferenceMessenger ApplicationMessenger => ApplicationController.ApplicationMessenger;

        public void InvokeMethodOnUiThread(Delegate method, params object[] args)
        {
            // Blocks until the delegate finishes on that thread.
            _uiDispatcher.Invoke(method, args);
        }
    }
}
