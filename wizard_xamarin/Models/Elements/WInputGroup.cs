/*
 * Stacks any list of elements into one StackLayout, building each in list order, so groups can
 * nest other groups or mix texts, checkboxes and buttons.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using static wizard_xamarin.Global.Constants;

namespace wizard_xamarin.Models.Elements
{
    public class WInputGroup : IWElement
    {
        /// <summary>
        /// List of inputs that we need group in a single layout.
        /// </summary>
        public List<IWElement> InputList { get; set; }

        /// <summary>
        /// Orientation of the Stack.
        /// </summary>
        public StackOrientation Orientation { get; set; }

        /// <summary>
        /// Horizontal Configuration of the Layout.
        /// </summary>
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Center;

        /// <summary>
        /// Stack Layout Configuration.
        /// </summary>
        public Thickness Margin { get; set; } = ButtonGroupThickness;

        /// <summary>
        /// Builds a group of inputs.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {
            // Orientation has no initializer, so it is Vertical, the enum's first value, unless
            // set.
            StackLayout view = new StackLayout()
            {
                Orientation = Orientation,
                Margin = Margin,
                HorizontalOptions = HorizontalOptions
            };

            // InputList must be set before Build; list order is the on-screen order.
            foreach (IWElement input in InputList)
            {
                view.Children.Add(input.Build());
            }

            return view;
        }
    }
}
