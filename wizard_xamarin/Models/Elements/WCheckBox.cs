/*
 * Describes a checkbox and builds a Xamarin.Forms CheckBox from it, reporting every later change
 * of the checked state to Handler.
 */
using System;
using Xamarin.Forms;

namespace wizard_xamarin.Models.Elements
{
    public class WCheckBox : IWElement
    {
        /// <summary>
        /// Identifies if Check Box is default checked or not.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Main color of the Check Box.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Height of the checkbox.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Width of the checkbox.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Requestor of value that checkbox stores.
        /// </summary>
        public Action<bool> Handler { get; set; }

        /// <summary>
        /// Builds the Selected Checkbox.
        /// </summary>
        /// <returns></returns>
        public View Build()
        {


            CheckBox checkBox = new CheckBox();
            checkBox.IsChecked = IsChecked;
            checkBox.Color = Color;
            // Zero counts as unset: the request then falls back to the new control's current
            // Height or Width, read before any layout pass.
            checkBox.HeightRequest = Height != 0 ? Height : checkBox.Height;
            checkBox.WidthRequest = Width != 0 ? Width : checkBox.Width;


            // Subscribed after IsChecked is assigned, so the initial value is not reported. The
            // lambda reads Handler at event time, so a Handler set after Build still receives
            // changes.
            checkBox.CheckedChanged += (sender, args) =>
            {
                Handler?.Invoke(checkBox.IsChecked);
            };

            return checkBox;
        }
    }
}
