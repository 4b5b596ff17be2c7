/*
 * Describes one button and turns it into a new Xamarin.Forms Button on each Build call, applying
 * the shared primary or default Style first and then this object's size, text, margin, background
 * color and click handler.
 */
using System;
using Xamarin.Forms;
using wizard_xamarin.Global;
using static wizard_xamarin.Global.Constants;

namespace wizard_xamarin.Models.Elements
{
    public class WButton : IWElement
    {
        /// <summary>
        /// Text for a button.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Handlers for a button.
        /// </summary>
        public EventHandler Handler { get; set; }

        /// <summary>
        /// Height for a button.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Width for a button.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Background colors for a button.
        /// </summary>
        public Color BackgroundColor { get; set; } = Constants.ButtonBackColor;

        /// <summary>
        /// Margins for a button.
        /// </summary>
        public Thickness Margins { get; set; } = Constants.ButtonThickness;

        /// <summary>
        /// Style of the button.
        /// </summary>
        public ButtonStyle Style { get; set; } = ButtonStyle.Default;


        /// <summary>
        /// Builds button from parameters.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {
            Button view = new Button();

            if (Style == ButtonStyle.Primary)
            {
                view.Style = PrimaryStyle;
            }
            else
            {
                view.Style = DefaultStyle;
            }

            // A Height or Width of 0 counts as unset and keeps the control's existing request; any
            // other value overrides it.
            view.HeightRequest = Height != 0 ? Height : view.HeightRequest;
            view.WidthRequest = Width != 0 ? Width : view.WidthRequest;
            view.Text = Text;
            view.Margin = Margins;
            // A background color other than the default overrides the style's fill.
            if (BackgroundColor != Constants.ButtonBackColor)
            {
                view.BackgroundColor = BackgroundColor;
            }

            // Handler's current delegate is read once here, so assigning Handler after Build does
            // not reach buttons already built; a null Handler subscribes nothing.
            view.Clicked += Handler;

            return view;
        }
    }
}
