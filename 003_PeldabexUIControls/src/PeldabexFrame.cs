using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldabex.UI.Navigation;

namespace Peldabex.UI.Controls
{
    /// <summary>
    /// Shows the page (a UserControl) whose relative pack URI is Source, and moves to the page
    /// that LinkCommands.NavigateLink names.
    /// </summary>
    public class PeldabexFrame : ContentControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(Uri), typeof(PeldabexFrame),
            new PropertyMetadata(null, (d, e) => ((PeldabexFrame)d).Navigate((Uri)e.NewValue)));

        public PeldabexFrame()
        {
            CommandBindings.Add(new CommandBinding(LinkCommands.NavigateLink, (sender, e) =>
            {
                Source = e.Parameter as Uri ?? new Uri(e.Parameter.ToString(), UriKind.Relative);
            }));
        }

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        private void Navigate(Uri source)
        {
            Content = source == null ? null : Application.LoadComponent(source);
            Navigated?.Invoke(this, new NavigationEventArgs(source));
        }
    }
}
