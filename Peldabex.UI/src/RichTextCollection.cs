/*
 * Observable list of RichText items, whose Add notifications RichTextBlock records.
 */
using System.Collections.ObjectModel;

namespace Peldabex.UI.Controls
{
    public class RichTextCollection : ObservableCollection<RichText>
    {
        public RichTextCollection() : base() { }
    }
}
