/*
 * Backs the store page: Init shows the source in the PDF viewer or the web viewer by its type;
 * Close pops the modal page.
 */
using System.Windows.Input;
using companion_xamarin.Enums;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class SocketStoreViewModel : BaseViewModel
    {
        public ICommand Close { get; } = new Command(async () => await Application.Current.MainPage.Navigation.PopModalAsync());
        public string PdfSource { get; private set; }
        public string UrlSource { get; private set; }
        public bool ShowPDFViewer => PdfSource != null;
        public bool ShowWebViewer => UrlSource != null;

        public void Init(string source, SourceTypes type)
        {
            PdfSource = type == SourceTypes.PDF ? source : null;
            UrlSource = type == SourceTypes.URL ? source : null;
            OnPropertyChanged(nameof(PdfSource));
            OnPropertyChanged(nameof(UrlSource));
            OnPropertyChanged(nameof(ShowPDFViewer));
            OnPropertyChanged(nameof(ShowWebViewer));
        }
    }
}
