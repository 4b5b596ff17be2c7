/*
 * Lists the bonus apps, each with its title, text and store link; Android gets its own links where
 * the resources have them.
 */
using System.Collections.ObjectModel;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Validators;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class BonusAppsViewModel : BaseViewModel
    {
        public BonusAppsViewModel()
        {
            // The platform is checked once, when the list is built.
            bool android = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android;
            // There are four entries in a fixed order with images bonus1 to bonus4. Only the first
            // two swap in an Android link; the last two use one link on every platform.
            BonusList = new ObservableCollection<BonusAppItem>
            {
                new BonusAppItem { ImageSource = "bonus1.png", Title = AppResources.bonus_option_title_1, Details = AppResources.bonus_option_text_1, URL = android ? AppResources.sm_keyword_url_android : AppResources.sm_keyword_url },
                new BonusAppItem { ImageSource = "bonus2.png", Title = AppResources.bonus_option_title_2, Details = AppResources.bonus_option_text_2, URL = android ? AppResources.stock_count_url_android : AppResources.stock_count_url },
                new BonusAppItem { ImageSource = "bonus3.png", Title = AppResources.bonus_option_title_3, Details = AppResources.bonus_option_text_3, URL = AppResources.rumba_url },
                new BonusAppItem { ImageSource = "bonus4.png", Title = AppResources.bonus_option_title_4, Details = AppResources.bonus_option_text_4, URL = AppResources.ageverifier_url },
            };
        }

        public ObservableCollection<BonusAppItem> BonusList { get; }
        /// <summary>
        /// On a tablet the margin is 100 at the sides and 20 at top and bottom; on a phone it is 10
        /// and 20.
        /// </summary>
        public Thickness BonusCardMargin => GlobalValidator.IsTablet() ? new Thickness(100, 20) : new Thickness(10, 20);
        /// <summary>
        /// A star height of 1 lets the frame fill the space left over.
        /// </summary>
        public GridLength FrameHeight => new GridLength(1, GridUnitType.Star);
    }
}
