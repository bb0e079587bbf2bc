/*
 * Base for the view models: OnPropertyChanged raises PropertyChanged with the given name so that
 * WPF bindings re-read that property.
 */
using System.ComponentModel;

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
