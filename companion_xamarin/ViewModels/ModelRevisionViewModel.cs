/*
 * Backs the revision page: Exit closes it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class ModelRevisionViewModel : BaseViewModel
    {
        public ICommand ExitCommand { get; } = new Command(async () => await Application.Current.MainPage.Navigation.PopAsync());
    }
}
