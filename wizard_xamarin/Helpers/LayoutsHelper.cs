/*
 * Turns a StandardLayoutRequest into a wizard page. It builds the button group, creates or reuses
 * the page through WizardController.AddPage, and appends the page elements. It then sets the exit
 * button, the navigation captions and the appearing and disappearing routines on the page.
 * Validation and alert are attached last through the controller, which finds the page by the same
 * Id.
 */
using System.Collections.Generic;
using wizard_xamarin.Global;
using wizard_xamarin.Models.Pages;
using Xamarin.Forms;
using wizard_xamarin.Standard;
using Xamarin.Essentials;
using wizard_xamarin.Models.Elements;

namespace wizard_xamarin.Helpers
{
    public static class LayoutsHelper
    {
        public static void BuildStandardLayout(StandardLayoutRequest request, WizardController controller)
        {
            // A null nullable tuple means the button was never added, so the later ?. accesses run
            // only when a value exists.
            var buttonL = request.LeftButton != null;
            var buttonR = request.RightButton != null;

            var deviceHeight = GlobalHelper.GetDeviceHeight();

            // [1] Create Buttons
            var buttonGroup = new WButtonGroup();

            if (buttonL)
            {
                // The left button uses the primary style with a 10-unit left margin, and the right
                // button uses the default style with a 10-unit right margin, so both sit inset
                // from the screen edges.
                buttonGroup.LeftButton = new WButton
                {
                    Text = request.LeftButton?.Item1,
                    Handler = request.LeftButton?.Item2,
                    Style = Constants.ButtonStyle.Primary,
                    Margins = Constants.PrimaryButtonMargins
                };
            }

            if (buttonR)
            {
                buttonGroup.RightButton = new WButton
                {
                    Text = request.RightButton?.Item1,
                    Handler = request.RightButton?.Item2,
                    Style = Constants.ButtonStyle.Default,
                    Margins = new Thickness(0, 0, 10, 0)
                };
            }

            // [2] Create Page
            var tmpPage = controller
                .AddPage(new AddPageRequest
                {
                    Id = request.Id,
                    FillTopPage = request.ImageFitToPage
                })
                .AddWElement(buttonGroup)
                .AddWElement(new WInputGroup
                {
                    InputList = request.CheckBoxText == null ? new List<IWElement>() :
                       new List<IWElement>
                       {
                            new WCheckBox
                            {
                                // The checkbox always starts unchecked; without CheckBoxText the
                                // input group is still added, with an empty list.
                                Color = Color.FromHex("#448DDF"), IsChecked = false, Handler = request.CheckBoxHandler
                            },
                            new WText
                            {
                                Text = request.CheckBoxText, Margins = new Thickness(-15, 10, 0, 0),
                                TextColor = Color.FromHex("#A8A7A7")
                            }
                       },
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(40, 0)
                })
                .AddWElement(new WText
                {
                    Text = request.Text,
                    TextColor = Color.FromHex("#A8A7A7")
                })
                .AddWElement(new WText
                {
                    Text = request.Title,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Constants.StandardFontSize,
                    Margins = Constants.StandardMargin
                });

            // With the chain above, elements reach the page in the order buttons, checkbox row,
            // text, title, image. The image height is a tenth of the display height in pixels, so
            // a 2000-pixel display gives 200.
            tmpPage.AddWElement(new WImage
            {
                Source = request.ImageSource,
                Aspect = request.ImageAspect,
                Height = deviceHeight * 0.1
            }).AddExitButton(request.ExitButtonApply, request.ExitRoutine)
                .NavigationButtonText(request.BackButtonText, request.NextButtonText)
                .AddOnAppearing(request.AppearingRoutine)
                .AddOnDisappearing(request.DisappearingRoutine);

            // Runs after the page exists, because the controller attaches validation and alert by
            // looking the page up by Id.
            AddValidation(request, controller);
        }

        /// <summary>
        /// A missing validation routine is replaced on the request by one that returns true, and
        /// nothing is registered on the page; a supplied routine is registered. An alert is
        /// attached only when one was given.
        /// </summary>
        private static void AddValidation(StandardLayoutRequest request, WizardController controller)
        {
            if (request.ValidationRoutine == null)
            {
                request.ValidationRoutine = () => { return true; };
            }
            else
            {
                controller.AddValidationRoutine(request.Id, request.ValidationRoutine);
            }

            if (request.AlertMessage != null)
            {
                controller.AddAlertMessage(request.Id, request.AlertMessage.Title, request.AlertMessage.Message, request.AlertMessage.Cancel);
            }
        }
    }
}
