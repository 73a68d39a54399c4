using System.Windows;
using Peldabex.UI.Controls;
using TunesCare.ViewModel;

namespace TunesCare.Dialog
{
    /// <summary>
    /// Shows the locator's update view model through UpdateTemplateSelector.
    /// </summary>
    public partial class UpdateDialog : MetroWindow
    {
        public UpdateDialog()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.GetInstance().Update;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
