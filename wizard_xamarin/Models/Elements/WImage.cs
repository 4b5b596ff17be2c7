/*
 * Describes an image and builds a Xamarin.Forms Image from it, with an optional fixed size and
 * AspectFit scaling by default.
 */
using Xamarin.Forms;
using static wizard_xamarin.Global.Constants;

namespace wizard_xamarin.Models.Elements
{
    public class WImage : IWElement
    {
        /// <summary>
        /// Sources of the image.
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Set it in case it's real necessary.
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        /// Set it in case it's real necessary.
        /// </summary>
        public double? Width { get; set; }

        /// <summary>
        /// Margin configuration.
        /// </summary>
        public Thickness Margins { get; set; } = new Thickness(0);

        /// <summary>
        /// Aspect of the Image.
        /// </summary>
        public Aspect Aspect { get; set; } = ImageAspect;

        /// <summary>
        /// Configuration for displaying the image.
        /// </summary>
        public LayoutOptions LayoutStyle { get; set; } = LayoutOptions.FillAndExpand;

        /// <summary>
        /// Builds a image from layout.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {
            // LayoutStyle sets only VerticalOptions; horizontal placement keeps the Image default.
            var view = new Image
            {
                Margin = Margins,
                Source = Source,
                Aspect = Aspect,
                VerticalOptions = LayoutStyle
            };

            // The sizes are nullable so that leaving them unset skips the request and lets the
            // layout size the image; unlike WButton, 0 here is a real requested size.
            if (Height.HasValue)
            {
                view.HeightRequest = Height.Value;
            }
            if (Width.HasValue)
            {
                view.WidthRequest = Width.Value;
            }

            return view;
        }
    }
}
