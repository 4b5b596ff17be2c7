/*
 * Describes one wizard page through a fluent builder: each Add call stores a setting or inserts a
 * built element view, then returns the same item so calls can be chained. Elements are routed by
 * exact runtime type, with WImage going to the picture area and everything else to the stacked
 * area. Both areas live inside Content, so Content must be assigned before any element is added.
 */
using PanCardView;
using System;
using System.Collections.Generic;
using wizard_xamarin.Global;
using wizard_xamarin.Models.Elements;
using Xamarin.Forms;

namespace wizard_xamarin.Models.Pages
{
    public class CarouselItem
    {
        public string Id { get; set; }
        /// <summary>
        /// Expected to wrap a Grid whose first child is the picture StackLayout and whose second
        /// child is the stacked StackLayout; the area helpers cast to exactly that shape.
        /// </summary>
        public ScrollView Content { get; set; }
        public Func<bool> ValidationRoutine { get; set; }
        public Action ExitRoutine { get; set; }
        public Action AppearingRoutine { get; set; }
        public Action DisappearingRoutine { get; set; }
        public bool SideBySideApply { get; set; }
        public string BackButtonText { get; set; }
        public string NextButtonText { get; set; }
        public bool ExitButtonApply { get; set; }

        public Standard.AlertMessageArgs AlertMessage { get; set; }

        public CarouselItem AddWElements(List<IWElement> source)
        {
            // A null list adds nothing, and elements are added in list order.
            if (source != null)
                source.ForEach(x=> AddWElement(x));

            return this;
        }

        public CarouselItem AddWElement(IWElement source)
        {
            // The comparison is by exact type, so a class derived from WImage is not equal to it
            // and goes to the stacked area.
            if (source.GetType() == typeof(WImage))
                AddToBitmapArea(source);
            else
                AddToStackArea(source);

            return this;
        }

        public CarouselItem AddExitButton(bool? exitButtonApply = null, Action exitRoutine = null)
        {
            // Calling with no arguments turns the button on and keeps any ExitRoutine set earlier.
            if (exitButtonApply == null)
                ExitButtonApply = true;
            else
            {
                ExitButtonApply = exitButtonApply.Value;                
                // Passing a flag also replaces ExitRoutine, clearing it when no routine is given.
                ExitRoutine = exitRoutine;
            }

            return this;
        }

        public CarouselItem AddSideBySideLayout()
        {
            SideBySideApply = true;
            return this;
        }

        public CarouselItem AddAlertMessage(string title, string message, string cancel)
        {
            AlertMessage = new Standard.AlertMessageArgs(title, message, cancel);
            return this;
        }

        public CarouselItem AddValidationRoutine(Func<bool> validationFunction, Standard.AlertMessageArgs alertMessage = null)
        {
            ValidationRoutine = validationFunction;
            // This always overwrites AlertMessage, so an alert set earlier by AddAlertMessage is
            // cleared when none is passed here.
            AlertMessage = alertMessage;

            return this;
        }

        public CarouselItem AddOnAppearing(Action appearingRoutine)
        {
            AppearingRoutine = appearingRoutine;
            return this;
        }

        public CarouselItem AddOnDisappearing(Action disappearingRoutine)
        {
            DisappearingRoutine = disappearingRoutine;
            return this;
        }

        public CarouselItem AddBackButtonText(string text)
        {
            BackButtonText = text;
            return this;
        }

        public CarouselItem AddNextButtonText(string text)
        {
            NextButtonText = text;
            return this;
        }

        public CarouselItem NavigationButtonText(string backButton, string nextButton)
        {
            BackButtonText = backButton;
            NextButtonText = nextButton;

            return this;
        }

        private CarouselItem AddToBitmapArea(IWElement source)
        {
            if(source != null)
            {
                var componentValue = source.Build();

                // If Content is null, or its layout is not the expected Grid-of-StackLayouts
                // shape, this dereference chain throws.
                var mainGrid = Content.Content as Grid;
                var mainGridChildren = mainGrid.Children[0];
                var mainStackLayout = mainGridChildren as Xamarin.Forms.StackLayout;

                // Each insert goes to the same index, pushing the element already there down, so
                // an element added later sits above one added earlier; for example, adding A then
                // B at index 0 gives B, A.
                mainStackLayout.Children.Insert(Constants.MainStackIndex, componentValue);

                return this;
            }

            // The caller ignores this return value, so a null here does not break chaining.
            return null;
        }

        private CarouselItem AddToStackArea(IWElement source)
        {
            if (source != null)
            {
                
                View componentValue = source.Build();

                var mainGrid = Content.Content as Grid;
                // Index 1 selects the stacked area, while the picture area uses index 0.
                var mainGridChildren = mainGrid.Children[1];
                var mainStackLayout = mainGridChildren as Xamarin.Forms.StackLayout;
                
                mainStackLayout.Children.Insert(Constants.MainStackIndex, componentValue);

                return this;
            }

            return null;
        }
    }
}
