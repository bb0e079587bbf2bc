/*
 * Raises PropertyChanged with a property name so WPF bindings read it again; subclasses call
 * OnPropertyChanged after changing their state.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Monetization.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
