/*
 * Code-behind for a page that binds itself to a freshly created iBookViewModel and, when its back
 * button is clicked, navigates to the main page.
 */
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Navigation;
using TunesCare.Helper;
using TunesCare.Managers;
using TunesCare.ViewModel;

namespace TunesCare.Pages
{
    /// <summary>
    /// page_ibook.xaml 的交互逻辑
    /// </summary>
    public partial class page_iBook : UserControl
    {
        public page_iBook()
        {
            InitializeComponent();
            this.DataContext = new iBookViewModel();
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            LinkCommands.NavigateLink.Execute("/Pages/page_main.xaml", null);
        }

    }
}
