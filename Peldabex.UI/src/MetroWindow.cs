using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldabex.UI.Controls
{
    /// <summary>
    /// The window every TunesCare window derives from: borderless, with its own minimise,
    /// maximise and close buttons (Themes/Generic.xaml).
    /// </summary>
    public class MetroWindow : Window
    {
        static MetroWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }

        /// <summary>
        /// The buttons in the template; null until the template is applied.
        /// </summary>
        public WindowButtonCommands WindowButtonCommands { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            WindowButtonCommands = GetTemplateChild("PART_WindowButtonCommands") as WindowButtonCommands;
        }
    }

    public class ClosingWindowEventHandlerArgs : EventArgs
    {
    }

    /// <summary>
    /// Minimise, maximise and close; close raises ClosingWindow before the window closes.
    /// </summary>
    public class WindowButtonCommands : StackPanel
    {
        public delegate void ClosingWindowEventHandler(object sender, ClosingWindowEventHandlerArgs args);

        public event ClosingWindowEventHandler ClosingWindow;

        public WindowButtonCommands()
        {
            Orientation = Orientation.Horizontal;
            // Marlett's glyphs: 0 minimise, 1 maximise, r close.
            AddButton("0", window => window.WindowState = WindowState.Minimized);
            AddButton("1", window => window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            AddButton("r", window =>
            {
                ClosingWindow?.Invoke(this, new ClosingWindowEventHandlerArgs());
                window.Close();
            });
        }

        private void AddButton(string glyph, Action<Window> action)
        {
            Button button = new Button { Content = glyph, FontFamily = new FontFamily("Marlett"), Width = 30, Height = 24 };
            button.Click += (sender, e) => action(Window.GetWindow(this));
            Children.Add(button);
        }
    }
}
