/*
 * Subclasses call RaisePropertyChanged after setting a property so bound controls read it again.
 * Dispose does nothing unless overridden.
 */
using System.ComponentModel;

namespace Peldabex.UI
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
