/*
 * Maps an install step to a template from the resources of the UserControl that
 * VisualTreeHelper.GetParentObject returns for the container and the name "Page_Repair". Several
 * steps share one template: Downloading and DownloadFinished both use DownloadingTemplate, and the
 * low-disk and failed steps all use FixFailedTemplate. Steps not listed, a null item and a null
 * container all go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

using Peldabex.UI.Controls;
using TunesCare.Dialog;
using TunesCare.Helper;

namespace TunesCare.ViewModel
{
    public class InstallComponentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (null != container && null != item)
            {
                // The resource lookups below run on the control found here, not on the container.
                UserControl parentControl = VisualTreeHelper.GetParentObject<UserControl>(container, "Page_Repair");
                // The item must be a boxed InstallComponentStep; this is a direct cast, not an
                // "as" cast.
                InstallComponentStep installComponentStatus = (InstallComponentStep)item;
                switch (installComponentStatus)
                {
                    case InstallComponentStep.State_Error:
                        return (DataTemplate)parentControl.FindResource("iTunesErrorTemplate");
                    case InstallComponentStep.State_OK:
                        return (DataTemplate)parentControl.FindResource("iTunesOKTemplate");
                    case InstallComponentStep.DownloadTimeOut:
                        return (DataTemplate)parentControl.FindResource("FixTimeOutTemplate");
                    case InstallComponentStep.Downloading:
                    case InstallComponentStep.DownloadFinished:
                        return (DataTemplate)parentControl.FindResource("DownloadingTemplate");
                    case InstallComponentStep.Installing:
                        return (DataTemplate)parentControl.FindResource("FixingTemplate");
                    case InstallComponentStep.InstallSucceed:
                        return (DataTemplate)parentControl.FindResource("FixSucceedTemplate");
                    // Low disk during download, low system disk during install, and a failed
                    // install all show the same failure template.
                    case InstallComponentStep.DownloadLowDisk:
                    case InstallComponentStep.InstallLowSysDisk:
                    case InstallComponentStep.InstallFailed:
                        return (DataTemplate)parentControl.FindResource("FixFailedTemplate");
                    default:
                        break;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
