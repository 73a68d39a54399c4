using System.Windows;

// Themes/Generic.xaml holds the default style of MetroWindow.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
