/*
 * Code-behind for a page that runs a pairing wizard. The constructor gets a WizardController from
 * PairingHelper, chosen by wizard type and given this page and the pairing origin, then calls Init
 * on it.
 */
using wizard_xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using companion_xamarin.Helpers;
using System;

namespace companion_xamarin.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevicePairing : ContentPage
    {
        private readonly WizardController _wizard;
        private readonly PairingOrigin _origin;

        public DevicePairing(WizardType type, PairingOrigin origin = PairingOrigin.Add)
        {
            InitializeComponent();
            // Set before the controller is built because the factory below reads _origin. If it
            // were set later, the wizard would get the enum's default value.
            _origin = origin;
            _wizard = GetWizardControllerFromDeviceSeries(type);
            _wizard.Init();
        }

        /// <summary>
        /// Any type other than the three handled values throws ArgumentException.
        /// </summary>
        public WizardController GetWizardControllerFromDeviceSeries(WizardType type) => type switch
        {
            WizardType.RegularIOS => PairingHelper.RegularIOSDevicePairingWizard(this, _origin),
            WizardType.Acc => PairingHelper.AccDevicePairingWizard(this, _origin),
            WizardType.NonAcc => PairingHelper.NonAccDevicePairingWizard(this, _origin),
            _ => throw new ArgumentException("invalid enum value", nameof(type)),
        };
    }
}
