using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace ZENSANIA.DatabaseManager.Controls
{
    /// <summary>
    /// Finds named controls of a dialog by their automation id.
    /// </summary>
    public static class DialogControlHelper
    {
        /// <summary>
        /// Returns the first element below <paramref name="root"/> (itself included) of type
        /// <typeparamref name="T"/> whose AutomationProperties.AutomationId is <paramref name="automationId"/>,
        /// or null. The logical tree is searched, so it works before the window is shown.
        /// </summary>
        public static T FindByAutomationId<T>(this DependencyObject root, string automationId) where T : DependencyObject
        {
            if (root == null)
            {
                return null;
            }

            if (root is T match && AutomationProperties.GetAutomationId(root) == automationId)
            {
                return match;
            }

            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                if (child is DependencyObject dependencyChild && FindByAutomationId<T>(dependencyChild, automationId) is T found)
                {
                    return found;
                }
            }

            if (root is Visual or System.Windows.Media.Media3D.Visual3D)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
                {
                    if (FindByAutomationId<T>(VisualTreeHelper.GetChild(root, i), automationId) is T found)
                    {
                        return found;
                    }
                }
            }

            return null;
        }
    }
}
