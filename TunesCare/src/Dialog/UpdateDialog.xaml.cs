using System;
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

        /// <summary>
        /// Closed, also by its window button, while its download runs or is paused, the dialog
        /// stops it as Cancel does.
        /// </summary>
        private void UpdateDialog_Closed(object sender, EventArgs e)
        {
            UpdateViewModel update = ViewModelLocator.GetInstance().Update;
            if (update.State == UpdateStatues.Downloading || update.State == UpdateStatues.CancelDownload)
            {
                update.StopDownloadCommand.Execute(null);
            }
        }
    }
}
