/*
 * Builds the carousel's page content: each CarouselItem gets a vertical ScrollView that holds the
 * two-row grid from ContentHelper. An exit button can be overlaid on the host page. That button
 * goes into the grid inside the main page's ContentView, not into a single page.
 */
using System;
using wizard_xamarin.Global;
using wizard_xamarin.Models.Pages;
using Xamarin.Forms;

namespace wizard_xamarin.Helpers
{
    public static class PagesHelper
    {
        public static CarouselItem GenerateCarouselPage(AddPageRequest request)
        {
            var result = new CarouselItem
            {
                Id = request.Id,
                Content = GenerateMainScrollView(request),
            };

            return result;
        }

        public static void GenerateExitButton(CarouselViewHelper carouselViewHelper, Action disappearingFunction, Action exitFunction)
        {
            // MainPage.Content must be a ContentView whose Content is a Grid; otherwise the as
            // casts give null and the Add at the end fails.
            var grid = ((carouselViewHelper.MainPage.Content as ContentView).Content as Grid);

            var exitButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = Constants.ExitButtonHeight,
                WidthRequest = Constants.ExitButtonWidth,
                Margin = Constants.ExitButtonMargin,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End
            };

            exitButton.Source = Constants.ExitButtonSource;



            // Disabling the button first stops later taps, so the routines run only once. The
            // disappearing routine runs before the exit routine, and either may be null.
            exitButton.Clicked += (x, args) =>
            {
                exitButton.IsEnabled = false;
                Console.WriteLine("***** Invoking DisappearingRoutine and ExitRoutine.");
                disappearingFunction?.Invoke();
                exitFunction?.Invoke();
            };

            var stackExit = new StackLayout
            {
                BackgroundColor = Color.Transparent
            };

            stackExit.Children.Add(exitButton);
            stackExit.HorizontalOptions = LayoutOptions.End;
            stackExit.VerticalOptions = LayoutOptions.Start;

            // Only the margin differs between iOS and the other platforms.
            stackExit.Margin = GlobalHelper.CheckIfIOS() ? Constants.iOSExitButtonMargin : Constants.AndroidExitButtonMargin;

            // Placed in cell 0,0; the stack's End and Start options put it at the top right of
            // that cell.
            grid.Children.Add(stackExit, 0, 0);
        }

        /// <summary>
        /// FillTopPage chooses between two top margins, and a null BackgroundColor falls back to
        /// the default color.
        /// </summary>
        private static ScrollView GenerateMainScrollView(AddPageRequest request)
        {
            var result = new ScrollView
            {
                Margin = request.FillTopPage ? Constants.FillTop : Constants.DefaultTop,
                Content = ContentHelper.CreateContentGrid(),
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = request.BackgroundColor == null ? Constants.DefaultBackgroundColor : (Color)request.BackgroundColor
            };

            return result;
        }
    }
}
