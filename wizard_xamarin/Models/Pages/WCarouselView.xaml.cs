/*
 * Loads the XAML layout: one CarouselViewPartial, named MainCarousel, inside a Grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace wizard_xamarin.Models.Pages
{
    public partial class WCarouselView : ContentView
    {
        public WCarouselView()
        {
            InitializeComponent();
        }
    }
}
