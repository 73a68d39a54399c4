/*
 * Maps a MessageDialogType to one of three templates from the resources of the MetroWindow that
 * GetParentObject returns for the name "tunesCare_messageDialog". Other types, a null item and a
 * null container go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

using Peldabex.UI.Controls;
using TunesCare.Dialog;
using TunesCare.Helper;

namespace TunesCare.ViewModel
{
    public class MessageBoxTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (null != container && null != item)
            {
                MetroWindow mw = VisualTreeHelper.GetParentObject<MetroWindow>(container, "tunesCare_messageDialog");
                // The item must be a boxed MessageDialogType; the key of each template matches the
                // name of its enum member.
                MessageDialogType messageType = (MessageDialogType)item;
                switch (messageType)
                {
                    case MessageDialogType.QuestionWithOKTemplate:
                        return (DataTemplate)mw.FindResource("QuestionWithOKTemplate");
                    case MessageDialogType.QuestionWithOKCancelTemplate:
                        return (DataTemplate)mw.FindResource("QuestionWithOKCancelTemplate");
                    case MessageDialogType.InformationWithOKTemplate:
                        return (DataTemplate)mw.FindResource("InformationWithOKTemplate");
                    default:
                        break;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
