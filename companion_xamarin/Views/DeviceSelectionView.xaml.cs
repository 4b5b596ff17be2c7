/*
 * Creates the page's view model from services obtained through DependencyService and the given
 * device collection, then switches that view model between landscape and portrait setup whenever
 * the page's allocated size changes.
 */
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using companion_xamarin.Models;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceSelectionView : ContentPage
    {
        public DeviceSelectionView(ObservableCollection<DeviceBase> Devices)
        {
            InitializeComponent();

            BindingContext = new DeviceSelectionViewModel(
                DependencyService.Resolve<IDevicesService>(),
                DependencyService.Resolve<IXamarinEssentials>(),
                Devices);
        }

        double width;
        double height;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The fields start at 0, so the first real allocation always triggers a layout;
            // repeated allocations with unchanged dimensions skip it.
            if (!this.width.Equals(width) || !this.height.Equals(height))
            {
                this.width = width;
                this.height = height;

                UpdateLayout();
            }
        }

        void UpdateLayout()
        {
            // A square size, where width equals height, is treated as portrait.
            if (width > height)
                ((DeviceSelectionViewModel)BindingContext).SetupLandscapeLayout();
            else
                ((DeviceSelectionViewModel)BindingContext).SetupPortraitLayout();
        }
    }
}
