/*
 * Backs the settings page: the two switches start from the stored preferences (kept as the text
 * "True"/"False"), and Add/Change hands the
 * phone's Bluetooth address entry to the platform IBluetoothState.
 */
using System.Windows.Input;
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using companion_xamarin.Validators;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class AppSettingsViewModel : BaseViewModel
    {
        public AppSettingsViewModel(IXamarinEssentials essentials)
        {
            IsAnonDataChecked = essentials.PreferencesGet(GlobalConstants.AnonymousDataAgree, "False") == bool.TrueString;
            KeepServiceOn = essentials.PreferencesGet(GlobalConstants.SupportLegacyApps, "False") == bool.TrueString;
            AddChangeCommand = new Command(() => DependencyService.Get<IBluetoothState>().AddChangeLocalBdAddr());
        }

        public bool IsAnonDataChecked { get; set; }
        public bool KeepServiceOn { get; set; }
        public ICommand AddChangeCommand { get; }
        public Thickness MainMargin => GlobalValidator.IsTablet() ? new Thickness(100, 20) : new Thickness(0, 20);
    }
}
