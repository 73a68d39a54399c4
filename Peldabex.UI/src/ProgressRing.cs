/*
 * Derives from ProgressBar, so the busy animation is the bar's indeterminate mode. IsActive's
 * change callback sets both IsIndeterminate and Visibility from that one value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldabex.UI.Controls
{
    /// <summary>
    /// A busy indicator, shown and running while IsActive.
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(ProgressRing),
            new PropertyMetadata(false, (d, e) =>
            {
                ProgressRing ring = (ProgressRing)d;
                ring.IsIndeterminate = (bool)e.NewValue;
                ring.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }));

        public ProgressRing()
        {
            // Starts collapsed because the callback runs only when the value changes, and the
            // default false is not a change.
            Visibility = Visibility.Collapsed;
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
