/*
 * Plain data for one bonus app entry: image, title, details and link address.
 */
namespace companion_xamarin.Models
{
    public class BonusAppItem
    {
        public string ImageSource { get; set; }

        public string Title { get; set; }

        public string Details { get; set; }

        public string URL { get; set; }
    }
}
