/*
 * Shows a window bound to the shared language view model taken from the locator; its OK handler
 * only closes the window and applies nothing itself.
 */
using System.Windows;
using TunesCare.ViewModel;
using WebLogWrapper;

namespace TunesCare.Dialog
{
    /// <summary>
    /// Interaction logic for LanguageDialog.xaml
    /// </summary>
    public partial class LanguageDialog : Peldabex.UI.Controls.MetroWindow
    {
        public LanguageDialog()
        {
            InitializeComponent();

            DataContext = ViewModelLocator.GetInstance().Language;
        }

        private void PART_OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
