/*
 * Builds the page's controls from its markup, then binds them to a view model created for the
 * given device series.
 */
using companion_xamarin.Models;
using companion_xamarin.ValueConverters;
using companion_xamarin.ViewModels;

using Xamarin.Forms;

namespace companion_xamarin.Views.Controls
{
    public partial class ModelSelectionView : ContentPage
    {
        public ModelSelectionView(DeviceSeries series)
        {
            InitializeComponent();

            BindingContext = new ModelSelectionViewModel(series);
        }
    }
}
