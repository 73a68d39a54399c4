/*
 * Shows a message window and reports which button closed it. Each static Show overload builds a
 * fresh dialog, sets its type and text, attaches the owner if one is given, centers it on that
 * owner or on the screen, displays it and returns its result. The OK and Cancel commands record a
 * result and then close the window, which ends a modal ShowDialog call. The static field is
 * overwritten by every Show call, so it refers to the most recently created dialog.
 */
using System.Windows;
using Peldabex.UI.Command;
using System.Windows.Controls;
using Peldabex.UI.Controls;
using WebLogWrapper;

namespace TunesCare.Dialog
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Peldabex.UI.Controls.MetroWindow
    {
        public MessageDialog()
        {
            InitializeComponent();

            // The result starts as None, so a window closed by any means other than the two
            // commands reports None.
            messageBoxResult = MessageDialogResult.None;
            messageBoxType = MessageDialogType.None;
            text = string.Empty;

            // Binds the window to itself so the XAML can reach Text, MessageBoxType and both
            // commands.
            DataContext = this;
        }

        /// <summary>
        /// Shared by all Show overloads and replaced on each call.
        /// </summary>
        private static MessageDialog s_MessageBox;
        private MessageDialogResult messageBoxResult;

        public MessageDialogResult MessageBoxResult
        {
            get { return messageBoxResult; }
        }

        private MessageDialogType messageBoxType;

        public MessageDialogType MessageBoxType
        {
            get { return messageBoxType; }
            set { messageBoxType = value; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public static MessageDialogResult Show(Window owner, MessageDialogType dialogType, string text)
        {
            MessageDialog dialog = s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;

            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }

            // A fresh window has no owner, so Show(null, ...) leaves Owner null and the dialog
            // opens centered on the screen.
            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            
            s_MessageBox.ShowDialog();

            // The static field may hold a dialog opened meanwhile; this one's result is returned.
            return dialog.MessageBoxResult;
        }

        public static MessageDialogResult Show(Window owner, MessageDialogType dialogType, string text,out MessageDialog dialog)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            
            s_MessageBox.Text = text;

            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }

            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // The caller receives the same instance that is displayed.
            dialog = s_MessageBox;
            s_MessageBox.ShowDialog();


            return dialog.MessageBoxResult;
        }
        public static MessageDialogResult Show(Window owner, MessageDialogType dialogType,bool isMode, string text, out MessageDialog dialog)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;

            s_MessageBox.Text = text;

            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }

            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            dialog = s_MessageBox;
            // When isMode is true, the call blocks until the window closes. When it is false, Show
            // returns at once, so the returned value is still None and the final result must be
            // read later from the out dialog's MessageBoxResult.
            if (isMode)
            {
                s_MessageBox.ShowDialog();
            }
            else
            {
                s_MessageBox.Show();
            }


            return dialog.MessageBoxResult;
        }

        /// <summary>
        /// Each get builds a new command. The result is stored before Close, so it is already set
        /// when ShowDialog returns.
        /// </summary>
        public RelayCommand OKCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    messageBoxResult = MessageDialogResult.OK;
                    Close();
                }
                    );
            }
        }

        /// <summary>
        /// Mirrors OKCommand but records Cancel.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    messageBoxResult = MessageDialogResult.Cancel;
                    Close();
                }
                    );
            }
        }

    }
}
