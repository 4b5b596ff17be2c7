/*
 * Supplies the About page with one bindable label. The constructor joins a localized prefix with
 * the scanner library version from ScannerProperties, and the setter raises a change notification
 * so a bound view shows the text.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using Microsoft.AppCenter.Analytics;
using companion_xamarin.Validators;
using companion_xamarin.Services;
using companion_xamarin.Views;
using Microsoft.AppCenter.Crashes;

namespace companion_xamarin.ViewModels
{
    /// <summary>
    /// This View Model displays the About page
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        private string _lblVersionNumber;

        public AboutViewModel() 
        {
            LblVersionNumber = Resources.AppResources.about_capture_version + ScannerProperties.CaptureVersion;
        }

        /// <summary>
        /// Returns Capture version
        /// </summary>
        public string LblVersionNumber
        {
            get
            {
                return _lblVersionNumber;
            }
            set
            {
                _lblVersionNumber = value;
                // Raises the notification on every set, even when the text is unchanged.
                OnPropertyChanged("LblVersionNumber");
            }
        }
    }
}
