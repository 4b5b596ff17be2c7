/*
 * Puts the given layout inside the centered white frame and keeps an optional action that runs
 * each time the page appears.
 */
using Autofac;
using companion_xamarin.Resources;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dialog : ContentPage
    {
        private Action DialogRoutine { get; set; }

        public Dialog(StackLayout dialogContent, Action dialogRoutine = null)
        {
            InitializeComponent();

            DialogBox.Content = dialogContent;
            DialogRoutine = dialogRoutine;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The action runs after the base call, on every appearance, and is skipped when none
            // was given.
            DialogRoutine?.Invoke();
        }

    }
}
