/*
 * Chooses an update-dialog template from the application resources. The item is expected to be an
 * object array whose first element's text names one of five known templates. Any other name goes
 * to the base selector, and a null item gives null.
 */
using System.Windows;
using System.Windows.Controls;

namespace TunesCare.ViewModel
{
    public class DTSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dtTemplate = null;

            if (null != item)
            {
                // The first element's ToString result is the template key; for example,
                // "DownloadTemplate" returns the resource with that same key.
                object[] itemObj = item as object[];

                switch (itemObj[0].ToString())
                {
                    case "CancelDownloadTemplate":
                        dtTemplate = (DataTemplate)Application.Current.FindResource("CancelDownloadTemplate");
                        break;
                    case "CheckVersionTemplate":
                        dtTemplate = (DataTemplate)Application.Current.FindResource("CheckVersionTemplate");
                        break;
                    case "NewVersionTemplate":
                        dtTemplate = (DataTemplate)Application.Current.FindResource("NewVersionTemplate");

                        break;
                    case "CurrentVersionTemplate":
                        dtTemplate = (DataTemplate)Application.Current.FindResource("CurrentVersionTemplate");
                        break;
                    case "DownloadTemplate":
                        dtTemplate = (DataTemplate)Application.Current.FindResource("DownloadTemplate");
                        break;
                    default:
                        // Unknown names return the base result at once instead of falling through
                        // to the return of dtTemplate below.
                        return base.SelectTemplate(item, container);
                }
            }
            return dtTemplate;
        }
    }
}
