using System.Windows;
using System.Windows.Media;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Visual-tree look-ups of the add-in's controls.
    /// </summary>
    internal static class UtilityMethods
    {
        /// <summary>
        /// The nearest element of type T from the event's original source up its visual tree.
        /// </summary>
        public static bool GetObjectOnRoutedEventBoubbleRoute<T>(this RoutedEventArgs e, out T result) where T : DependencyObject
        {
            for (var element = e.OriginalSource as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
            {
                if (element is T found)
                {
                    result = found;
                    return true;
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// The first element of type T below the given one, depth first.
        /// </summary>
        public static T GetVisualTreeDescendentElement<T>(DependencyObject element) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var found = child as T ?? GetVisualTreeDescendentElement<T>(child);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}
