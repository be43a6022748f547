/*
 * Defines three inheritable WPF attached properties with the conventional static Get and Set
 * accessors, so a value set on one element flows down to its descendants unless a descendant sets
 * its own. Defaults are Developer mode, hidden .NET namespaces and no UI services object.
 */
using System.Windows;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class AddInSettings : DependencyObject
    {
        /// <summary>
        /// Inherits makes an element without a local value report the nearest ancestor's value,
        /// falling back to Developer when no ancestor sets one.
        /// </summary>
        public static readonly DependencyProperty UserExperienceModeProperty =
            DependencyProperty.RegisterAttached(
                "UserExperienceMode",
                typeof(UserExperienceMode),
                typeof(AddInSettings),
                new FrameworkPropertyMetadata(
                    UserExperienceMode.Developer,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static UserExperienceMode GetUserExperienceMode(DependencyObject obj)
        {
            // The property system only accepts values of the registered type, so the unboxing cast
            // matches what SetValue stored.
            return (UserExperienceMode)obj.GetValue(UserExperienceModeProperty);
        }

        public static void SetUserExperienceMode(DependencyObject obj, UserExperienceMode value)
        {
            obj.SetValue(UserExperienceModeProperty, value);
        }

        public static readonly DependencyProperty ShowNetNamespacesProperty =
            DependencyProperty.RegisterAttached(
                "ShowNetNamespaces",
                typeof(bool),
                typeof(AddInSettings),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetShowNetNamespaces(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowNetNamespacesProperty);
        }

        public static void SetShowNetNamespaces(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowNetNamespacesProperty, value);
        }

        /// <summary>
        /// Defaults to null, so GetUIServices returns null for any element whose ancestors never
        /// set it.
        /// </summary>
        public static readonly DependencyProperty UIServicesProperty =
            DependencyProperty.RegisterAttached(
                "UIServices",
                typeof(UIServices),
                typeof(AddInSettings),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static UIServices GetUIServices(DependencyObject obj)
        {
            return (UIServices)obj.GetValue(UIServicesProperty);
        }

        public static void SetUIServices(DependencyObject obj, UIServices value)
        {
            obj.SetValue(UIServicesProperty, value);
        }
    }
}
