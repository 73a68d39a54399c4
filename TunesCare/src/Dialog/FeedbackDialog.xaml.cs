/*
 * Code-behind for a feedback window that checks an email and a message, sends them to a native
 * reporting function on a background task, and shows the result. The window switches between four
 * content templates on `content_presenter`: the form, a submitting view, a success view and a
 * failure view. Submitting animates the window smaller and lower, and retrying animates it back.
 * The validation popups close on a click in the window or as soon as the matching text box is
 * edited. The send result comes back through a callback and is applied on the UI thread.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Peldabex.UI.Controls;
using Peldabex.Util;

using TunesCare.Manager;
using TunesCare.Helper;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace TunesCare.Dialog
{
    /// <summary>
    /// Interaction logic for FeedbackDialog.xaml
    /// </summary>
    public partial class FeedbackDialog : MetroWindow
    {
        public FeedbackDialog()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Validates both fields, switches to the submitting view, animates the window, and then
        /// starts the send. Each check returns early with its popup open, so the email error takes
        /// precedence: a bad email hides any empty-content error until it is corrected.
        /// </summary>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // Controls are looked up by name through the helper rather than used as fields, so any
            // of them may be null; a null control or popup skips its check entirely.
            TextBox emailTextBox = VisualTreeHelper.GetChildObject<TextBox>(this, "tb_emailText");

            TextBox contentTextBox = VisualTreeHelper.GetChildObject<TextBox>(this, "tb_ContentText");
            Popup popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            Popup popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            if (emailTextBox != null && popupEmailError != null)
            {
                // The popup opens only when `Verify.IsEmail` rejects the text; on success it is
                // closed explicitly so a stale error from an earlier attempt does not stay
                // visible.
                if (!Verify.IsEmail(emailTextBox.Text))
                {
                    popupEmailError.IsOpen = true;
                    return;
                }
                else
                {
                    popupEmailError.IsOpen = false;
                }
            }
            if (contentTextBox != null && popupContentEmpty != null)
            {
                // Only null or zero-length text counts as empty; a message of just spaces, such as
                // "   ", passes this check and is sent.
                if (string.IsNullOrEmpty(contentTextBox.Text))
                {
                    popupContentEmpty.IsOpen = true;
                    return;
                }
                else
                {
                    popupContentEmpty.IsOpen = false;
                }
            }


            content_presenter.Opacity = 0;
            // The template is swapped while the presenter is hidden; opacity is set back to 1
            // right after `Begin`, which starts the storyboard and returns without waiting for it.
            content_presenter.ContentTemplate = TryFindResource("SubmittingTemplate") as DataTemplate;

            Storyboard submitSB = new Storyboard();

            DoubleAnimationUsingKeyFrames heightAni = new DoubleAnimationUsingKeyFrames();
            // Height eases from its current value to 240 over the first 300 ms.
            heightAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                this.Height, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            heightAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                240, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            Storyboard.SetTarget(heightAni, this);
            Storyboard.SetTargetProperty(heightAni, new PropertyPath(MetroWindow.HeightProperty));
            submitSB.Children.Add(heightAni);

            DoubleAnimationUsingKeyFrames topAni = new DoubleAnimationUsingKeyFrames();
            // Top holds its current value until 300 ms, then moves down 80 by 400 ms, so the move
            // follows the shrink. For example, a window with Top 100 ends at Top 180. If the
            // window was 400 high, shrinking by 160 and moving down by 80 keeps its vertical
            // center in place.
            topAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                this.Top, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            topAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                this.Top + 80, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(400)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            Storyboard.SetTarget(topAni, this);
            Storyboard.SetTargetProperty(topAni, new PropertyPath(MetroWindow.TopProperty));
            submitSB.Children.Add(topAni);

            submitSB.Begin();

            content_presenter.Opacity = 1;

            // The texts are captured now, on the UI thread, because the background task must not
            // read the text boxes.
            ReportInfo sendReportInfo = new ReportInfo
            {
                ReportEmail = emailTextBox.Text,
                Content = contentTextBox.Text
            };

            // The callback runs on the background task's thread, so the template change is passed
            // to the UI thread through `DispatcherHelper`.
            SendReport(sendReportInfo, (succeeded, ex) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (succeeded)
                        {
                            content_presenter.ContentTemplate = TryFindResource("SubmitSucceedTemplate") as DataTemplate;
                        }
                        else
                        {
                            content_presenter.ContentTemplate = TryFindResource("SubmitFailedTemplate") as DataTemplate;
                        }
                    });
            });

        }

        /// <summary>
        /// A click anywhere in the window clears both validation popups before it can start a drag.
        /// </summary>
        private void tunesCare_FeedbackDialog_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Popup popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            Popup popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            if (popupEmailError != null)
            {
                popupEmailError.IsOpen = false;
            }
            if (popupContentEmpty != null)
            {
                popupContentEmpty.IsOpen = false;
            }
            // DragMove works only while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


        /// <summary>
        /// Closes the email error as soon as the user edits the field, so the error reflects only
        /// the last submit.
        /// </summary>
        private void tb_emailText_TextChanged(object sender, TextChangedEventArgs e)
        {
            Popup popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            if (popupEmailError != null && popupEmailError.IsOpen)
            {
                popupEmailError.IsOpen = false;
            }
        }

        /// <summary>
        /// Same as the email handler, for the empty-content popup.
        /// </summary>
        private void tb_ContentText_TextChanged(object sender, TextChangedEventArgs e)
        {
            Popup popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            if (popupContentEmpty != null && popupContentEmpty.IsOpen)
            {
                popupContentEmpty.IsOpen = false;
            }
        }

        /// <summary>
        /// Returns 0 at once, before the task has run; the real outcome reaches the caller only
        /// through `callback`. The callback receives true with no exception on success, false with
        /// no exception on a non-zero native result, and false with the exception if the call
        /// throws.
        /// </summary>
        private int SendReport(ReportInfo info, Action<bool, Exception> callback)
        {
            // Runs the blocking native call off the UI thread so the window keeps animating while
            // the report is sent.
            Task.Factory.StartNew(new Action(() =>
                {
                    // Each string is pinned so its NUL-terminated UTF-8 bytes keep a fixed address
                    // while native code reads them. Every handle is freed in the finally block only
                    // after the call returns.
                    GCHandle productHandle = GCHandle.Alloc(Encoding.UTF8.GetBytes("TunesCare\0"), GCHandleType.Pinned);
                    // The product name is a fixed literal that already contains its terminator,
                    // unlike the two user strings, which get "\0" appended.
                    IntPtr productName = productHandle.AddrOfPinnedObject();

                    //Content
                    GCHandle contentHandle = GCHandle.Alloc(Encoding.UTF8.GetBytes(info.Content + "\0"), GCHandleType.Pinned);
                    IntPtr content = contentHandle.AddrOfPinnedObject();

                    //Email
                    GCHandle emailHandle = GCHandle.Alloc(
                        Encoding.UTF8.GetBytes(info.ReportEmail + "\0"), GCHandleType.Pinned);
                    IntPtr email = emailHandle.AddrOfPinnedObject();

                    try
                    {
                        //send report
                        int result = InfoReportDll.SendInfoReport(productName, email, content, IntPtr.Zero);
                        if (0 != result)
                        {
                            // The numeric result is logged, but only a false flag reaches the UI,
                            // which then shows the generic failure template.
                            LogHelper.GetInstance().WriteInfo("Send Report failed! The result is " + result);

                            callback.Invoke(false, null);
                        }
                        else if (0 == result)
                        {
                            callback.Invoke(true, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the native call are logged and reported as failure, so
                        // the UI always leaves the submitting view whatever the outcome.
                        LogHelper.GetInstance().WriteError(ex.Message, ex);
                        callback.Invoke(false, ex);
                    }
                    finally
                    {
                        // The `IsAllocated` checks make freeing conditional, and freeing happens
                        // only in `finally`, after the native call has finished with the pointers.
                        if (productHandle.IsAllocated)
                        {
                            productHandle.Free();
                        }
                        if (contentHandle.IsAllocated)
                        {
                            contentHandle.Free();
                        }
                        if (emailHandle.IsAllocated)
                        {
                            emailHandle.Free();
                        }
                    }

                }));
            return 0;
        }

        /// <summary>
        /// Closes the dialog; this handler is wired to an OK button.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sets the form template when the window loads; if the resource is missing,
        /// `TryFindResource` returns null and the presenter shows no template.
        /// </summary>
        private void tunesCare_FeedbackDialog_Loaded(object sender, RoutedEventArgs e)
        {
            content_presenter.ContentTemplate = TryFindResource("mainTemplate") as DataTemplate;
        }

        /// <summary>
        /// Returns from a result view to the form and reverses the submit animation.
        /// </summary>
        private void btn_retry_Click(object sender, RoutedEventArgs e)
        {
            content_presenter.Opacity = 0;
            content_presenter.ContentTemplate = TryFindResource("mainTemplate") as DataTemplate;

            Storyboard backSB = new Storyboard();

            DoubleAnimationUsingKeyFrames heightAni = new DoubleAnimationUsingKeyFrames();
            // The first height keyframe is at 100 ms, not 0, so height reaches 240 by 100 ms, then
            // grows to 400 by 400 ms.
            heightAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                240, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            heightAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                400, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(400)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            Storyboard.SetTarget(heightAni, this);
            Storyboard.SetTargetProperty(heightAni, new PropertyPath(MetroWindow.HeightProperty));
            backSB.Children.Add(heightAni);

            DoubleAnimationUsingKeyFrames topAni = new DoubleAnimationUsingKeyFrames();
            // Top moves up by 80 within the first 100 ms, undoing the submit animation's move. For
            // example, Top 180 goes back to 100 before the height grows.
            topAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                this.Top, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            topAni.KeyFrames.Add(new EasingDoubleKeyFrame(
                this.Top - 80, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100)),
                new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            Storyboard.SetTarget(topAni, this);
            Storyboard.SetTargetProperty(topAni, new PropertyPath(MetroWindow.TopProperty));
            backSB.Children.Add(topAni);

            backSB.Begin();

            // As in submit, opacity is restored as soon as the storyboard has started.
            content_presenter.Opacity = 1;
        }
    }
}
