/*
 * Empty base page with a virtual Init hook, taking a source string and SourceTypes value, for
 * subclasses to override.
 */
using Xamarin.Forms;
using companion_xamarin.Enums;

namespace companion_xamarin.Views
{
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
        }

        public virtual void Init(string source, SourceTypes type)
        {
        }
    }
}
