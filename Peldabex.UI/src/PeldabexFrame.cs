using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldabex.UI.Navigation;

namespace Peldabex.UI.Controls
{
    /// <summary>
    /// Shows the page (a UserControl) whose relative pack URI is Source, and moves to the page
    /// that LinkCommands.NavigateLink names. A page is made once a URI and shown again after.
    /// </summary>
    public class PeldabexFrame : ContentControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(Uri), typeof(PeldabexFrame),
            new PropertyMetadata(null, (d, e) => ((PeldabexFrame)d).Navigate((Uri)e.NewValue)));

        private readonly Dictionary<Uri, object> pages = new Dictionary<Uri, object>();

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
            if (source != null && !pages.ContainsKey(source))
            {
                pages[source] = Application.LoadComponent(source);
            }
            Content = source == null ? null : pages[source];
            Navigated?.Invoke(this, new NavigationEventArgs(source));
        }
    }
}
