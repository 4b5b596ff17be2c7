/*
 * A bare ContentPage subclass whose constructor only calls the base constructor.
 */
using Xamarin.Forms;

namespace companion_xamarin.Views.Controls
{
    public class KeyboardInputContentPage : ContentPage
    {
        public KeyboardInputContentPage() : base()
        {
        }
    }
}
