/*
 * Extends the PanCardView carousel so it can hold a reference to its hosting ContentPage.
 */
using PanCardView;
using Xamarin.Forms;

namespace wizard_xamarin.CarouselView
{
    public class CarouselViewPartial : PanCardView.CarouselView
    {
        private ContentPage MainPage { get; set; }

        public void SetContentPage(ContentPage mainPage)
        {
            this.MainPage = mainPage;
        }
    }
}
