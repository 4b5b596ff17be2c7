/*
 * Fluent builder that describes one standard wizard page: image, title, text, optional checkbox,
 * left and right buttons, exit button, navigation captions, and lifecycle and validation
 * callbacks. Every Add method stores its argument and returns the same instance, so calls can be
 * chained. LayoutsHelper.BuildStandardLayout later reads these properties to build the page.
 */
using System;
using Xamarin.Forms;

namespace wizard_xamarin.Standard
{
    public class StandardLayoutRequest
    {
        /// <summary>
        /// WizardController.AddStandardLayout overwrites this with the id passed to it.
        /// </summary>
        public string Id { get; set; }
        public bool ImageFitToPage { get; set; }
        public string ImageSource { get; set; }
        public Aspect ImageAspect { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Null means no button is created; otherwise the tuple holds the caption and the click
        /// handler.
        /// </summary>
        public (string, EventHandler)? LeftButton { get; set; }
        public (string, EventHandler)? RightButton { get; set; }
        public Func<bool> ValidationRoutine { get; set; }
        public Action ExitRoutine { get; set; }
        public Action AppearingRoutine { get; set; }
        public Action DisappearingRoutine { get; set; }
        public AlertMessageArgs AlertMessage { get; set; }
        public string BackButtonText { get; set; }
        public string NextButtonText { get; set; }
        /// <summary>
        /// Only AddExitButton sets this to true.
        /// </summary>
        public bool ExitButtonApply { get; set; }
        /// <summary>
        /// The checkbox row gets its checkbox and label only when this is non-null.
        /// </summary>
        public string CheckBoxText { get; set; }
        public Action<bool> CheckBoxHandler { get; set; }
        public StandardLayoutRequest AddImageFitToPage(bool imageFitToPage)
        {
            ImageFitToPage = imageFitToPage;
            return this;
        }
        public StandardLayoutRequest AddImageSource(string imageSource)
        {
            ImageSource = imageSource;
            return this;
        }
        public StandardLayoutRequest AddImageAspect(Aspect imageAspect)
        {
            ImageAspect = imageAspect;
            return this;
        }
        public StandardLayoutRequest AddTitle(string title)
        {
            Title = title;
            return this;
        }
        public StandardLayoutRequest AddText(string text)
        {
            Text = text;
            return this;
        }
        public StandardLayoutRequest AddBackButtonText(string backButtonText)
        {
            BackButtonText = backButtonText;
            return this;
        }
        public StandardLayoutRequest AddNextButtonText(string nextButtonText)
        {
            NextButtonText = nextButtonText;
            return this;
        }
        public StandardLayoutRequest AddLeftButton(string name, EventHandler handler)
        {
            LeftButton = (name, handler);
            return this;
        }
        public StandardLayoutRequest AddRightButton(string name, EventHandler handler)
        {
            RightButton = (name, handler);
            return this;
        }
        /// <summary>
        /// AlertMessage is always assigned here, so calling this without an alert clears any alert
        /// set before.
        /// </summary>
        public StandardLayoutRequest AddValidationRoutine(Func<bool> validationFunction, AlertMessageArgs alertMessage = null)
        {
            ValidationRoutine = validationFunction;
            AlertMessage = alertMessage;
            return this;
        }
        public StandardLayoutRequest AddOnAppearing(Action appearingRoutine)
        {
            AppearingRoutine = appearingRoutine;
            return this;
        }
        public StandardLayoutRequest AddOnDisappearing(Action disappearingRoutine)
        {
            DisappearingRoutine = disappearingRoutine;
            return this;
        }
        /// <summary>
        /// Shares CheckBoxHandler with AddCheckBox, so whichever of the two runs last wins.
        /// </summary>
        public StandardLayoutRequest AddCheckBoxRoutine(Action<bool> checkBoxRoutine)
        {
            CheckBoxHandler = checkBoxRoutine;
            return this;
        }
        public StandardLayoutRequest AddExitButton(Action exitRoutine = null)
        {
            ExitButtonApply = true;
            ExitRoutine = exitRoutine;
            return this;
        }
        /// <summary>
        /// Leaving out checkBoxRoutine sets the handler to null and drops any handler set earlier
        /// by AddCheckBoxRoutine.
        /// </summary>
        public StandardLayoutRequest AddCheckBox(string checkBoxText, Action<bool> checkBoxRoutine = null)
        {
            CheckBoxText = checkBoxText;
            CheckBoxHandler = checkBoxRoutine;
            return this;
        }
    }
}
