/*
 * Window showing the version from ConfigManager's AppConfig; OK closes it.
 */
using System.Windows;
using Peldabex.UI.Controls;
using TunesCare.Managers;

namespace TunesCare.Dialog
{
    /// <summary>
    /// The product and its configured version.
    /// </summary>
    public partial class AboutDialog : MetroWindow
    {
        public AboutDialog()
        {
            InitializeComponent();
            // Read once in the constructor, so a later config change does not reach an open
            // dialog.
            tb_version.Text = "Version " + ConfigManager.GetInstance().AppConfig.VersionInfo.Version;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
