/*
 * Backs model selection for a device series: the series' models, and a tap that opens the pairing
 * wizard the model's WizardAccess calls for, or first asks for its revision when the model has a
 * RevisionRoutine.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Validators;
using companion_xamarin.Views;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class ModelSelectionViewModel : BaseViewModel
    {
        public ModelSelectionViewModel(DeviceSeries series)
        {
            // Series800 gets the S models; any other series gets the D list.
            DeviceModels = series == DeviceSeries.Series800
                ? new ObservableCollection<DeviceModel>
                {
                    Model("S800", AppResources.model_1d_imager_barcode_scanner, WizardAccess.NonAccWizardWithReset, true),
                    Model("S840", AppResources.model_1d_imager_barcode_scanner, WizardAccess.NonAccWizardSimple, false),
                    Model("S850", AppResources.model_1d_2d_imager_barcode_scanner, WizardAccess.AccWizard, false),
                    Model("S860", AppResources.model_1d_2d_imager_barcode_scanner_passport_reader, WizardAccess.AccWizard, false),
                }
                : new ObservableCollection<DeviceModel>
                {
                    Model("D700", AppResources.model_1d_imager_barcode_scanner, WizardAccess.AccWizard, false),
                    Model("D730", AppResources.model_1d_laser_barcode_scanner, WizardAccess.NonAccWizardWithReset, true),
                    Model("D740", AppResources.model_1d_2d_imager_barcode_scanner, WizardAccess.AccWizard, false),
                    Model("D750", AppResources.model_1d_2d_imager_barcode_scanner, WizardAccess.AccWizard, false),
                    Model("D760", AppResources.model_1d_2d_imager_barcode_scanner_passport_reader, WizardAccess.AccWizard, false),
                };
            // The tapped model arrives as the command parameter.
            LaunchPairingCommand = new Command<DeviceModel>(async model => await LaunchPairingAsync(model));
            ExitCommand = new Command(async () => await Navigation.PopAsync());
        }

        /// <summary>
        /// This is read again on each use, so it always follows the current main page.
        /// </summary>
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public ObservableCollection<DeviceModel> DeviceModels { get; }
        public DeviceModel SelectedModel { get; set; }
        public ICommand LaunchPairingCommand { get; }
        public ICommand ExitCommand { get; }
        public Thickness Margin => GlobalValidator.IsTablet() ? new Thickness(100, 0) : new Thickness(10, 0);
        public Thickness TopMargin => new Thickness(0, 30, 10, 0);

        DeviceModel Model(string title, string description, WizardAccess access, bool askRevision)
        {
            // The image name comes from the title. For example, "S800" gives "S800.png", and its
            // revision image is "S800_revision.png".
            var model = new DeviceModel { Title = title, Description = description, ImageSource = title + ".png", WizardAccess = access };
            // Only S800 and D730 ask for a revision, so their WizardAccess is never used by
            // LaunchPairingAsync.
            if (askRevision)
                model.RevisionRoutine = new RevisionRoutine
                {
                    Description = AppResources.revision_description,
                    ImageSource = title + "_revision.png",
                    PositivePairingScheme = async () => await Navigation.PushAsync(new DevicePairing(WizardType.Acc, PairingOrigin.Add)),
                    NegativePairingScheme = async () => await Navigation.PushAsync(new DevicePairing(WizardType.NonAcc, PairingOrigin.Add)),
                };
            return model;
        }

        async Task LaunchPairingAsync(DeviceModel model)
        {
            // A tap that carries no model does nothing.
            if (model == null) return;
            // A revision routine takes precedence over the model's WizardAccess. Its positive
            // answer opens the Acc wizard and its negative answer the NonAcc wizard.
            if (model.RevisionRoutine != null)
            {
                await Navigation.PushAsync(new ModelRevisionView
                {
                    RTitle = model.Title,
                    Description = model.RevisionRoutine.Description,
                    ImageSource = model.RevisionRoutine.ImageSource,
                    PositivePairingSchemeAction = model.RevisionRoutine.PositivePairingScheme,
                    NegativePairingSchemeAction = model.RevisionRoutine.NegativePairingScheme,
                });
                // Returning here keeps the pairing wizard from also being pushed under the
                // revision page.
                return;
            }
            // Only AccWizard maps to the Acc wizard; both non-acc values map to NonAcc. For
            // example, S840 gets NonAcc and S850 gets Acc.
            await Navigation.PushAsync(new DevicePairing(model.WizardAccess == WizardAccess.AccWizard ? WizardType.Acc : WizardType.NonAcc, PairingOrigin.Add));
        }
    }
}
