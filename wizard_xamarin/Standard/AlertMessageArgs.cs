/*
 * Holds the title, message and cancel-button text of a page's alert, all set once through the
 * constructor.
 */
namespace wizard_xamarin.Standard
{
    public class AlertMessageArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Cancel { get; set; }
        public AlertMessageArgs(string title, string message, string cancel)
        {
            Title = title;
            Message = message;
            Cancel = cancel;
        }
    }
}
