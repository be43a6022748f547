/*
 * Wraps an authentication type value so a view can bind to it, keeping the value in the base Model
 * and exposing it typed with a display label.
 */
using Cyledex.ReportingServices.Client;
using Cyledex.ReportingServices.Wpf.EntityModel;

namespace Cyledex.ReportingServices.Wpf.ViewModels
{
    public class DrsAuthenticationTypeViewModel : ViewModelBase
    {
        public DrsAuthenticationTypeViewModel(DrsAuthenticationType drsAuthenticationType)
        {
            base.Model = drsAuthenticationType;
        }

        /// <summary>
        /// Hides the base Model with a typed, read-only view of the same value.
        /// </summary>
        public new DrsAuthenticationType Model
        {
            // The cast assumes base.Model was set only by the constructor.
            get { return (DrsAuthenticationType)base.Model; }
        }

        /// <summary>
        /// Computed from Model on each read, so there is no backing field to keep in sync.
        /// </summary>
        public string Text
        {
            get
            {
                switch (Model)
                {
                    case DrsAuthenticationType.UsernamePassword:
                        return "DRS Authentication";
                    case DrsAuthenticationType.Windows:
                        return "Windows Authentication";
                    // Any value other than the two listed yields null.
                    default:
                        return null;
                }
            }
        }
    }
}
