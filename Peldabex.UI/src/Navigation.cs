using System;
using System.Windows.Input;

namespace Peldabex.UI.Navigation
{
    public static class LinkCommands
    {
        /// <summary>
        /// Executed with the target page's URI; PeldabexFrame moves to it.
        /// </summary>
        public static RoutedUICommand NavigateLink { get; } = new RoutedUICommand("Navigate link", "NavigateLink", typeof(LinkCommands));
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri source)
        {
            Source = source;
        }

        public Uri Source { get; }
    }
}
