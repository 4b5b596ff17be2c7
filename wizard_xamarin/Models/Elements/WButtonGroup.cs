/*
 * Lays out up to two configured buttons side by side in a horizontal StackLayout, building each
 * with its own Build call.
 */
using Xamarin.Forms;
using static wizard_xamarin.Global.Constants;

namespace wizard_xamarin.Models.Elements
{
    public class WButtonGroup : IWElement
    {
        /// <summary>
        /// Left Button configuration.
        /// </summary>
        public WButton LeftButton { get; set; }

        /// <summary>
        /// Right Button configuration.
        /// </summary>
        public WButton RightButton { get; set; }

        /// <summary>
        /// Layout Horizontal Options.
        /// </summary>
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Center;

        /// <summary>
        /// Builds a group of two buttons.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {
            StackLayout view = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = HorizontalOptions,
                Padding = ButtonGroupThickness
            };

            // Either button may be null and is then left out, so the group holds zero, one or two
            // buttons, with left always added before right.
            if (LeftButton != null)
            {
                view.Children.Add(LeftButton.Build());
            }

            if (RightButton != null)
            {
                view.Children.Add(RightButton.Build());
            }

            return view;
        }
    }
}
