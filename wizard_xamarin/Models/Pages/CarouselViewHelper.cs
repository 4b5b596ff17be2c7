/*
 * Drives a wizard of CarouselItem pages shown in a swipeable card view inside a ContentPage. The
 * caller sets the page with AddContentPage and the finish action with SetFinishRoutine, then calls
 * InitCarouselItems, which has the exit button and navigation bar built and hooks size, appearing
 * and swipe events. Back and next buttons run ChangePageCommand, and user swipes raise ItemSwiped;
 * both paths check the page's validation before moving forward, move CurrentIndex by one, run the
 * page routines and restyle the back button, exit button and dots. Views are located by fixed
 * child positions in the page grid, so layout order is state shared with the navigation bar
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using wizard_xamarin.CarouselView;
using static wizard_xamarin.Global.Constants;
using wizard_xamarin.Helpers;
using PanCardView;
using PanCardView.Enums;
using PanCardView.EventArgs;
using wizard_xamarin.Models;

namespace wizard_xamarin.Models.Pages
{
    /// <summary>
    /// Plain request data; BackgroundColor is nullable so that an unset color can be told apart
    /// from any real color.
    /// </summary>
    public class AddPageRequest
    {
        public string Id { get; set; }

        public bool FillTopPage { get; set; }

        public Color? BackgroundColor { get; set; }
    }

    public class CarouselViewHelper : INotifyPropertyChanged
    {

        #region Variables

        /// <summary>
        /// After InitCarouselItems, CarouselPages is the caller's list, indexed by CurrentIndex to
        /// reach page routines, and Items holds the same pages with its Count bounding navigation.
        /// </summary>
        public List<CarouselItem> CarouselPages { get; set; }
        public ContentPage MainPage { get; set; }
        /// <summary>
        /// Set by AddSwipeItemsSwiped from the main grid's first child, or by the caller
        /// beforehand; setting its SelectedIndex animates a button-driven page change.
        /// </summary>
        public CarouselView.CarouselViewPartial carouselView { get; set; }
        public ObservableCollection<object> Items { get; }

        private int _currentIndex;
        /// <summary>
        /// Page on screen, shared by both navigation paths; the setter raises PropertyChanged on
        /// every assignment, even when the value does not change.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                _currentIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentIndex)));
            }
        }
        /// <summary>
        /// Direction of the last button request, true for forward; set by OnPageChanged and left
        /// readable afterwards.
        /// </summary>
        public bool NextValue { get; set; }

        private bool _isSwipeEnable;
        /// <summary>
        /// Raises PropertyChanged so bound views can follow it; within this class it is set only in
        /// the constructor, to true.
        /// </summary>
        public bool IsSwipeEnable
        {
            get
            {
                return _isSwipeEnable;
            }
            set
            {
                _isSwipeEnable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSwipeEnable)));
            }
        }

        /// <summary>
        /// The parameter is passed through bool.Parse on its ToString text, so it must be a bool or
        /// the text True or False in any case, or a FormatException is thrown; true pages forward,
        /// false back.
        /// </summary>
        public ICommand ChangePageCommand { get; }
        public ICommand TestSwipe { get; }

        public Action FinishRoutine { get; set; }

        #endregion

        #region Constructor
        public CarouselViewHelper()
        {
            Items = new ObservableCollection<object>();
            IsSwipeEnable = true;
            ChangePageCommand = new Command(delegate (object IsLeftChange)
            {
                OnPageChanged(IsLeftChange);
            });

            TestSwipe = new Command(delegate ()
            {

            });
        }
        #endregion

        #region Methods

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ValidateAndFinish calls FinishRoutine directly, so it has to be set before the finish
        /// button on the last page is pressed.
        /// </summary>
        public void SetFinishRoutine(Action finishRoutine)
        {
            FinishRoutine = finishRoutine;
        }

        /// <summary>
        /// Adds a contentPage in order to give the carouselview a contentPage which will be read by the INavigable
        /// </summary>
        /// <param name="page"></param>
        public void AddContentPage( ContentPage page )
        {
            // Must run before InitCarouselItems, which reads MainPage.Content and subscribes to
            // MainPage events.
            MainPage = page;
        }

        /// <summary>
        /// Inits the whole carousel view as a wizard
        /// </summary>
        /// <param name="carouselItems"></param>
        public void InitCarouselItems( List<CarouselItem> carouselItems )
        {
            // Initializes the variables that will be used for helping with the wizard
            CarouselPages = carouselItems;

            // Adds the items
            carouselItems.ForEach(x => Items.Add( x ));

            // Gets baseline view
            PagesHelper.GenerateExitButton(this, carouselItems[CurrentIndex].DisappearingRoutine, carouselItems[CurrentIndex].ExitRoutine);

            // carouselItems must be non-empty, since the exit-button call above reads the page at
            // CurrentIndex. Content must be a ContentView wrapping a Grid; otherwise both casts
            // give null and the navigation bar, exit-button check and swipe hook are skipped.
            var contentView = MainPage.Content as ContentView;
            var gridMainLayout = contentView?.Content as Grid;

            if (contentView != null && gridMainLayout != null)
            {
                // Items is appended to rather than replaced, so after a second call ItemsCount
                // also counts the pages added earlier.
                NavigationBarHelper.GenerateNavigationBar(new GenerateNavigationBarRequest
                {
                    ChangePageCommand = ChangePageCommand,
                    MainGrid = gridMainLayout,
                    CurrentIndex = CurrentIndex,
                    ItemsCount = Items.Count,
                });

                // Both need the navigation bar just built: CheckExitButtonHide reads grid children
                // by position, and AddSwipeItemsSwiped takes carouselView from the grid.
                CheckExitButtonHide();
                AddSwipeItemsSwiped();
            }

            // Re-applies side-by-side layouts on every size change, which includes rotating
            // between portrait and landscape.
            MainPage.SizeChanged += (x, args) =>
            {
                GenerateSideBySide();
            };

            // Runs whether or not the grid was found, so carouselView must be non-null here,
            // either from AddSwipeItemsSwiped or assigned by the caller.
            carouselView.SetContentPage(MainPage);

            // Each time the host page appears, only the page at CurrentIndex gets its
            // AppearingRoutine, which also covers the first page when the wizard is first shown.
            MainPage.Appearing += (x,args)=>
            {
                CarouselPages[CurrentIndex].AppearingRoutine?.Invoke();
            };
        }

        /// <summary>
        /// Configuration for add the swipe items changing page feature.
        /// </summary>
        private void AddSwipeItemsSwiped()
        {
            // Relies on the layout checked in InitCarouselItems: child CarouselGridIndex (0) of
            // the main grid is the CarouselViewPartial.
            var grid = (MainPage.Content as ContentView).Content as Grid;

            carouselView = grid.Children[CarouselGridIndex] as CarouselView.CarouselViewPartial;

            carouselView.ItemSwiped += ItemSwiped;
        }

        /// <summary>
        /// A Left swipe moves to the next page and any other direction to the previous one. A Left
        /// swipe first applies the forward-change rule of OnPageChanged: when the current page's
        /// ValidationRoutine fails, the card goes back, the page's AlertMessage is shown if present
        /// and nothing else runs. Otherwise the current page's DisappearingRoutine runs first,
        /// then the neighbour's AppearingRoutine, then CurrentIndex moves. For example, at index 1
        /// of 4 items, a left swipe runs page 1 disappearing and page 2 appearing, then sets
        /// CurrentIndex to 2.
        /// </summary>
        private void ItemSwiped(CardsView view, ItemSwipedEventArgs args)
        {
            if (args.Direction == ItemSwipeDirection.Left && CarouselPages[CurrentIndex].ValidationRoutine != null && !CarouselPages[CurrentIndex].ValidationRoutine())
            {
                carouselView.SelectedIndex = CurrentIndex;
                if (CarouselPages[CurrentIndex].AlertMessage != null)
                {
                    MainPage.DisplayAlert(CarouselPages[CurrentIndex].AlertMessage.Title, CarouselPages[CurrentIndex].AlertMessage.Message, CarouselPages[CurrentIndex].AlertMessage.Cancel);
                }
                return;
            }

            // Disappearing Current Page.
            CarouselPages[CurrentIndex].DisappearingRoutine?.Invoke();

            // Appearing Next Page.
            if (args.Direction == ItemSwipeDirection.Left)
            {
                CarouselPages[CurrentIndex + 1].AppearingRoutine?.Invoke();
            }
            else
            {
                CarouselPages[CurrentIndex - 1].AppearingRoutine?.Invoke();
            }

            // Updating Change
            CurrentIndex += args.Direction == ItemSwipeDirection.Left ? 1 : -1;

            // True when the new index is the final item, e.g. index 3 of 4 items, where the next
            // button turns into the finish button.
            bool lastPage = CurrentIndex + 1 == Items.Count;

            ChangeNextButtonSource(lastPage);
            CheckBackButtonOpacity(CurrentIndex);
            CheckExitButtonHide(CurrentIndex);

            ReStyleDots(CurrentIndex);
        }

        /// <summary>
        /// Forward moves only when the current page's ValidationRoutine is null or returns true;
        /// otherwise the page's AlertMessage is shown if present and nothing moves. Back moves
        /// without validation whenever the target is in range.
        /// </summary>
        private void OnPageChanged(object IsLeftChange)
        {

            
            // Both buttons stay disabled while the change runs and are re-enabled on every exit
            // path below, so taps made in the meantime do nothing.
            EnableNavigationButtons(false);

            

            // Starts false so that a back request, which skips validation, is let through by
            // !NextValue alone.
            bool finalValidation = false;
            NextValue = bool.Parse(IsLeftChange.ToString());
            // At CurrentIndex 2, a forward request targets 3 and a back request 1.
            int targetIndex = CurrentIndex + (NextValue ? 1 : -1);

            // Out-of-range targets, such as back from index 0, only re-enable the buttons.
            if (targetIndex >= 0 && targetIndex < Items.Count)
            {  
                if (NextValue)
                {
                    // Validation checks the page being left, before CurrentIndex changes; a null
                    // ValidationRoutine counts as valid.
                    finalValidation = CarouselPages[CurrentIndex].ValidationRoutine == null || CarouselPages[CurrentIndex].ValidationRoutine();
                }

                if (finalValidation || !NextValue)
                {
                    // CurrentIndex changes first, so the routine calls below find the page just
                    // left at CurrentIndex minus or plus one.
                    CurrentIndex = targetIndex;

                    // Animation
                    carouselView.SelectedIndex = targetIndex;

                    // Moving back from the last page gives false here, which restores the next
                    // image and ChangePageCommand.
                    bool lastPage = targetIndex + 1 == Items.Count;

                    ChangeNextButtonSource(lastPage);
                }
                else
                {
                    // The alert text comes from the page that failed validation. DisplayAlert's
                    // task is not awaited, so the buttons are re-enabled while the alert is still
                    // open.
                    if (CarouselPages[CurrentIndex].AlertMessage != null)
                    {
                        MainPage.DisplayAlert( CarouselPages[CurrentIndex].AlertMessage.Title, CarouselPages[CurrentIndex].AlertMessage.Message, CarouselPages[CurrentIndex].AlertMessage.Cancel);
                    }
                    EnableNavigationButtons(true);
                    return;
                }
                
                // Disappearing the last.
                if (NextValue)
                {
                    // After a forward move the page left is CurrentIndex - 1; after a back move it
                    // is CurrentIndex + 1.
                    CarouselPages[CurrentIndex - 1].DisappearingRoutine?.Invoke();
                }
                else
                {
                    CarouselPages[CurrentIndex + 1].DisappearingRoutine?.Invoke();
                }

                // Appearing the current.
                CarouselPages[CurrentIndex].AppearingRoutine?.Invoke();

                // Configuration Methods
                CheckBackButtonOpacity();
                CheckExitButtonHide();
                ReStyleDots();
                EnableNavigationButtons(true);
            }
            else
            {
                EnableNavigationButtons(true);
            }
        }

        #endregion

        #region Styling Navigation Buttons

        /// <summary>
        /// Finds the navigation bar as child NavGridIndex (2) of the Grid inside the page's
        /// ContentView; each button in it is a StackLayout whose first child is the ImageButton,
        /// and every styling method below goes through this lookup.
        /// </summary>
        private StackLayout GetNavigationStackLayout()
        {
            return ((MainPage.Content as ContentView).Content as Grid).Children[NavGridIndex] as StackLayout;
        }

        /// <summary>
        /// Swaps both the image and the command of the right-hand button: on the last page it shows
        /// FinishImageSource and runs ValidateAndFinish through a Command made on each call,
        /// elsewhere it shows NextImageSource and runs ChangePageCommand.
        /// </summary>
        private void ChangeNextButtonSource(bool IsFinish = false)
        {
            StackLayout RightButton = GetNavigationStackLayout().Children[NextButtonIndex] as StackLayout;
            (RightButton.Children[0] as ImageButton).Source = IsFinish? FinishImageSource : NextImageSource;

            if (IsFinish)
            {
                (RightButton.Children[0] as ImageButton).Command = new Command(delegate() { ValidateAndFinish(); });
            }
            else
            {
                (RightButton.Children[0] as ImageButton).Command = ChangePageCommand;
            }


        }

        /// <summary>
        /// Sets IsEnabled on the ImageButton inside both the back and next wrappers together; the
        /// wrapper StackLayouts are left as they are, and the Console lines only log the state.
        /// </summary>
        private void EnableNavigationButtons(bool desiredState)
        {
            var stackLayout = GetNavigationStackLayout();

            StackLayout RightButton = stackLayout.Children[NextButtonIndex] as StackLayout;
            Console.WriteLine((desiredState ? "Enabling" : "Disabling") + " Next button.");
            (RightButton.Children[0] as ImageButton).IsEnabled = desiredState;

            StackLayout LeftButton = stackLayout.Children[BackButtonIndex] as StackLayout;
            Console.WriteLine((desiredState ? "Enabling" : "Disabling") + " Back button.");
            (LeftButton.Children[0] as ImageButton).IsEnabled = desiredState;

            Console.WriteLine("Both buttons now " + (desiredState ? "enabled." : "disabled."));
        }
        #endregion

        #region Functional methods

        /// <summary>
        /// Applies the forward-change rule to the last page. On success the page's
        /// DisappearingRoutine runs before FinishRoutine and both buttons stay disabled. On failure
        /// the alert is shown and the buttons are re-enabled.
        /// </summary>
        private void ValidateAndFinish()
        {
            EnableNavigationButtons(false);

            if(CarouselPages[CurrentIndex].ValidationRoutine == null || CarouselPages[CurrentIndex].ValidationRoutine())
            {
                CarouselPages[CurrentIndex].DisappearingRoutine?.Invoke();
                FinishRoutine();
            }
            else
            {
                if (CarouselPages[CurrentIndex].AlertMessage != null)
                {
                    MainPage.DisplayAlert(CarouselPages[CurrentIndex].AlertMessage.Title, CarouselPages[CurrentIndex].AlertMessage.Message, CarouselPages[CurrentIndex].AlertMessage.Cancel);
                }

                EnableNavigationButtons(true);
            }
        }

        /// <summary>
        /// Hides the back button wrapper at index 0 through opacity only, so it keeps its space in
        /// the layout; a back request at index 0 is out of range in OnPageChanged and does nothing.
        /// </summary>
        private void CheckBackButtonOpacity(int? currentIndex = null)
        {
            var stackLayout = GetNavigationStackLayout();
            StackLayout LeftButton = stackLayout.Children[BackButtonIndex] as StackLayout;
            LeftButton.Opacity = (currentIndex ?? CurrentIndex) == 0 ? 0 : 1;
        }

        /// <summary>
        /// Shows the main grid child at NavigationIndex when the page's ExitButtonApply is set and
        /// sets its opacity to 0 otherwise; currentIndex defaults to CurrentIndex.
        /// </summary>
        private void CheckExitButtonHide(int? currentIndex = null)
        {
            var mainGrid = ( MainPage.Content as ContentView ).Content as Grid;
            mainGrid.Children[NavigationIndex].Opacity = ( CarouselPages[currentIndex ?? CurrentIndex].ExitButtonApply ? 1 : 0 );
        }

        /// <summary>
        /// Changes the color of the dots based on its relevant index
        /// </summary>
        /// <param name="currentIndex"></param>
        private void ReStyleDots(int? currentIndex = null)
        {
            // Dot child i stands for page i: at CurrentIndex 2 the third dot is painted IndexSel
            // and all others IndexUnsel.
            StackLayout PagesIndex = GetNavigationStackLayout().Children[DotsGridIndex] as StackLayout;

            currentIndex = currentIndex ?? CurrentIndex;

            // Recalculation of Dots

            for(int i = 0; i < PagesIndex.Children.Count; i++)
            {
                var button = PagesIndex.Children[i] as Button;

                if(currentIndex == i)
                {
                    button.BackgroundColor = IndexSel;
                    button.BorderColor = IndexSel;
                }
                else
                {
                    button.BackgroundColor = IndexUnsel;
                    button.BorderColor = IndexUnsel;
                }
            }
        }
        #endregion

        #region SideBySideConfiguration
        /// <summary>
        /// SideBySide landscape/portrait mode implementation.
        /// </summary>
        private void GenerateSideBySide()
        {
            // Reads the pages back from the CardsView's ItemsSource, where the foreach casts every
            // item to CarouselItem. Each item with SideBySideApply set has its Content laid out
            // again for the page's current width and height.
            foreach(CarouselItem item in ((CardsView)((Grid)((ContentView)MainPage.Content).Content).Children[CarouselGridIndex]).ItemsSource)
            {
                if(item.SideBySideApply)
                {
                    SideBySideLayoutHelper.ApplyLandscapeLayout(item.Content, MainPage.Width, MainPage.Height);
                }
            }

        }
        #endregion
    }
}
