/*
 * Picks the DataTemplate that the update dialog shows for an update status. WPF calls
 * SelectTemplate with the status as the item. The method finds the enclosing MetroWindow by name
 * and returns the template stored under the key for that status, or defers to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

using Peldabex.UI.Controls;

using TunesCare.Dialog;
using TunesCare.Helper;

namespace TunesCare.ViewModel
{
    public class UpdateTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null container or item skips the lookup and goes straight to the base selector.
            if (null != container && null != item)
            {
                // Templates come from the enclosing window named tunesCare_updateDialog.
                MetroWindow mw = VisualTreeHelper.GetParentObject<MetroWindow>(container, "tunesCare_updateDialog");
                // This direct cast expects item to be an UpdateStatues value, and any other
                // non-null type throws InvalidCastException here.
                UpdateStatues updateStatus = (UpdateStatues)item;
                switch (updateStatus)
                {
                    case UpdateStatues.Checking:
                        // FindResource also searches up from the window to application resources,
                        // and throws if no resource has the key.
                        return (DataTemplate)mw.FindResource("CheckingTemplate");
                    // Key names do not always match the status. NoNewVersion maps to
                    // CurrentVersionTemplate, and DownloadTimeOut maps to NetBrokenTemplate.
                    case UpdateStatues.NoNewVersion:
                        return (DataTemplate)mw.FindResource("CurrentVersionTemplate");
                    case UpdateStatues.HasNewVersion:
                        return (DataTemplate)mw.FindResource("NewVersionTemplate");
                    case UpdateStatues.Downloading:
                        return (DataTemplate)mw.FindResource("DownloadingTemplate");
                    case UpdateStatues.DownloadComplete:
                        return (DataTemplate)mw.FindResource("DownloadCompleteTemplate");
                    case UpdateStatues.CancelDownload:
                        return (DataTemplate)mw.FindResource("CancelDownloadTemplate");
                    case UpdateStatues.DownloadTimeOut:
                        return (DataTemplate)mw.FindResource("NetBrokenTemplate");
                    // Statuses not listed here fall back to the base selector.
                    default:
                        break;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
