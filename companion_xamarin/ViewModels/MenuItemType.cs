/*
 * Enumerates six main menu sections, numbered from zero in declaration order, so MyDevices is 0
 * and About is 5.
 */
using companion_xamarin.ViewModels;
using companion_xamarin.Views;

namespace companion_xamarin.ViewModels
{
    public enum MenuItemType
    {
        MyDevices,
        Apps,
        BuyDevices,
        Feedback,
        AppSettings,
        About,
    }
}
