/*
 * Looks up WPF elements through System.Windows.Media.VisualTreeHelper, downward by recursion or
 * upward along parents, and returns the first element of type T whose Name equals name exactly
 * (case-sensitive), or null.
 */
using System.Windows;

namespace TunesCare.Helper
{
    /// <summary>
    /// Finds elements by type and name in the visual tree; an empty name matches any.
    /// </summary>
    public static class VisualTreeHelper
    {
        /// <summary>
        /// Depth-first: each child is tested and then searched all the way down before its next
        /// sibling, so a match deep under child 0 wins over a direct child 1.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child is T element && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                T found = GetChildObject<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // Starts at the parent, so obj itself is never returned.
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T element && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
