using System.Windows;
using System.Windows.Media;

namespace WpfControls.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The first descendant of type T in the visual tree, depth first; null if there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? child.FindChild<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
