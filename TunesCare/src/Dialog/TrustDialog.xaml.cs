using Peldabex.UI.Controls;

namespace TunesCare.Dialog
{
    /// <summary>
    /// Shown while the device does not trust this computer; the main page closes it.
    /// </summary>
    public partial class TrustDialog : MetroWindow
    {
        public TrustDialog()
        {
            InitializeComponent();
        }
    }
}
