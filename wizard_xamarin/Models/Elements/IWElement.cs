/*
 * Contract for page elements, whose Build returns the view that gets inserted.
 */
using wizard_xamarin.Global;
using Xamarin.Forms;

namespace wizard_xamarin.Models.Elements
{
    public interface IWElement
    {
        View Build();
    }
}
