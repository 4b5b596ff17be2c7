/*
 * Base of the view models: raises PropertyChanged for a named property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace companion_xamarin.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
