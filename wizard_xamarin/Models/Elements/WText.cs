/*
 * Describes a text label and builds a Xamarin.Forms Label from it. Every style property starts
 * from the WText defaults in Constants, so only Text has to be set. A tap on the built label calls
 * Handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using wizard_xamarin.Global;
using static wizard_xamarin.Global.Constants;

namespace wizard_xamarin.Models.Elements
{
    public class WText : IWElement
    {
        /// <summary>
        /// Action for clicking label (not function for label).
        /// </summary>
        public Action Handler { get; set; }

        // Optional
        // Set to Default

        /// <summary>
        /// Font Size.
        /// </summary>
        public double FontSize { get; set; } = TextFontSize;

        /// <summary>
        /// Font Family.
        /// </summary>
        public string FontFamily { get; set; } = TextFontFamily;

        /// <summary>
        /// Color of the Text.
        /// </summary>
        public Color TextColor { get; set; } = Constants.TextColor;

        /// <summary>
        /// Font Attributes (Bold, Italic, etc).
        /// </summary>
        public FontAttributes FontAttributes { get; set; } = TextFontAttributes;

        /// <summary>
        /// Alignment of the text contained in the label.
        /// </summary>
        public TextAlignment TextAlignment { get; set; } = TextHorizontalAlignment;

        /// <summary>
        /// Marging for this element.
        /// </summary>
        public Thickness Margins { get; set; } = TextThickness;

        /// <summary>
        /// Text that will be set in the label.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Builds a WLabel from parameters.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {

            // Builds the Element
            Label view = new Label()
            {
                Text = Text,
                FontSize = FontSize,
                FontFamily = FontFamily,
                FontAttributes = FontAttributes,
                HorizontalTextAlignment = TextAlignment
            };

            view.Margin = Margins;
            view.TextColor = TextColor;

            // The recognizer is attached even when Handler is null. The lambda reads Handler from
            // this object at tap time, so a Handler assigned after Build still works on labels
            // already built.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (x, args) =>
            {
                Handler?.Invoke();
            };

            view.GestureRecognizers.Add(tapGestureRecognizer);

            return view;
        }
    }
}
