/*
 * Hosts the store page that shows either a PDF or a web page: the constructor binds a fresh
 * SocketStoreViewModel, and Init passes the source and its type to that model, whose bindings
 * choose which viewer is visible.
 */
using companion_xamarin.Enums;
using companion_xamarin.Helpers;
using companion_xamarin.Resources;
using companion_xamarin.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    public partial class SocketStorePage : BaseContentPage
    {
        public SocketStorePage(string pageTitle)
        {
            InitializeComponent();
            BindingContext = new SocketStoreViewModel();
            Title = pageTitle;
        }

        public void OnImageButtonClicked(object sender, EventArgs e) { }

        /// <summary>
        /// Casts BindingContext, so it relies on the constructor having set a SocketStoreViewModel.
        /// </summary>
        public override void Init(string source, SourceTypes type)
        {
            ((SocketStoreViewModel)BindingContext).Init(source, type);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the shared PairingHelper flag so other code stops treating a PDF window as
            // shown once this page leaves.
            PairingHelper.pdfWindowVisible = false;
        }
    }
}
