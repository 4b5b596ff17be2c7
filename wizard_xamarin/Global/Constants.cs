/*
 * Holds the static defaults shared across the wizard: colors, sizes, margins, two button Styles,
 * image file names and the child positions the carousel helper uses to find views inside the page
 * layout. The element builders copy these values in their property initializers, so changing a
 * constant changes every element that does not override it. The index constants must stay in step
 * with the order in which the page grid and navigation bar are filled.
 */
using System;
using Xamarin.Forms;

namespace wizard_xamarin.Global
{
    public static class Constants
    {
        // Padding / Margin constants
        public static readonly Thickness ButtonGroupThickness = new Thickness(0, 40, 0, 0);

        #region Button Constants
        // Image Constants
        public static readonly Aspect ImageAspect = Aspect.AspectFit;

        // Button size constants
        public static readonly Color ButtonBackColor = Color.White;
        /// <summary>
        /// The bare 0 converts implicitly to a Thickness of zero on every side; WButton uses it as
        /// its default margin.
        /// </summary>
        public static readonly Thickness ButtonThickness = 0;
        public static readonly int ButtonWidth = 170; 

        // Button Colors
        public static readonly Color ButtonDefaultColor = Color.FromHex("#448DDF"); 

        /// <summary>
        /// Enum for button default styles.
        /// </summary>
        public enum ButtonStyle
        {
            /// <summary>
            /// WButton.Build applies PrimaryStyle for Primary and DefaultStyle for any other value,
            /// so a newly added member would get DefaultStyle.
            /// </summary>
            Primary,
            Default
        }

        public static readonly Thickness PrimaryButtonMargins = new Thickness(10, 0, 0, 0);

        // Styles
        public static readonly Style PrimaryStyle = new Style(typeof(Button))
        {
            Setters = {
                new Setter { Property = Button.CornerRadiusProperty, Value = 10 },
                new Setter { Property = Button.BackgroundColorProperty, Value = ButtonDefaultColor },
                new Setter { Property = Button.TextColorProperty, Value = Color.White },
                new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                new Setter { Property = Button.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                new Setter { Property = Button.PaddingProperty, Value = new Thickness(5, 5, 5, 5) },
            },
        };

        /// <summary>
        /// Same corner radius, padding and centering as PrimaryStyle but with a transparent
        /// background and blue text, so the two styles differ only in fill and text color. Each
        /// Style is one static instance shared by every button built with it.
        /// </summary>
        public static readonly Style DefaultStyle = new Style(typeof(Button))
        {
            Setters = {
                new Setter { Property = Button.CornerRadiusProperty, Value = 10 },
                new Setter { Property = Button.BackgroundColorProperty, Value = Color.Transparent },
                new Setter { Property = Button.TextColorProperty, Value = ButtonDefaultColor },
                new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                new Setter { Property = Button.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                new Setter { Property = Button.PaddingProperty, Value = new Thickness(5, 5, 5, 5) },
            },
        };

        #endregion

        #region WText Constants
        // Label Constants
        // Font Constants
        public static readonly double TextFontSize = 17;
        /// <summary>
        /// Default FontFamily for WText, used together with TextFontSize and TextFontAttributes; the
        /// default font's family is none, so the platform's own font is used.
        /// </summary>
        public static readonly string TextFontFamily = Font.Default.FontFamily;
        public static readonly FontAttributes TextFontAttributes = FontAttributes.None;

        // TextAlignment
        public static readonly TextAlignment TextHorizontalAlignment = TextAlignment.Center;

        // Padding
        public static readonly Thickness TextThickness = new Thickness(50, 0, 50, 0);
        /// <summary>
        /// WText defaults to black text, centered, with 50-unit left and right margins from
        /// TextThickness.
        /// </summary>
        public static readonly Color TextColor = Color.Black;
        #endregion

        #region Pages
        // Carousel View Constants
        public static readonly int AnimationLoadingTime = 500; //In miliseconds
        public static readonly int CarouselStart = 0;

        // Navigation Items Index (Pages)
        public static readonly int NavigationIndex = 1;

        // Navigation

        // Sizing Constants
        public static readonly int NavCornerRadius = 40;
        public static readonly int NavHeightRequest = 60;
        public static readonly int NavEmptyButtonHeightRequest = 40;
        public static readonly int NavWidthRequest = 80;
        public static readonly int WidthOptional = 100;

        public static readonly double NavOpacity = 0.5;
        public static readonly Color NavBackgroundColor = Color.FromHex("#F7F7F7");

        // Navigation Buttons
        // Image Sources
        public static readonly string BackImageSource = "BackButton.png";
        /// <summary>
        /// ChangeNextButtonSource shows NextImageSource on every page but the last and
        /// FinishImageSource on the last, where the button also switches from paging to finishing.
        /// </summary>
        public static readonly string NextImageSource = "NextButton.png";
        public static readonly string FinishImageSource = "FinishButton.png";

        // Margins
        public static readonly Thickness NavFinishButtonMargin = new Thickness(0, 10, 10, 0);

        // Navigation Index Points

        // Dots Colors
        public static readonly Color IndexSel = Color.FromHex("#414141");
        /// <summary>
        /// ReStyleDots paints the dot for the current page with IndexSel and every other dot with
        /// IndexUnsel, on both fill and border.
        /// </summary>
        public static readonly Color IndexUnsel = Color.FromHex("#CECDCD");

        // Thickness
        public static readonly Thickness NavButtonMargin = new Thickness(20, 10, 20, 10);

        // Dots Attributes
        public static readonly int Dots_Height = 8;
        public static readonly int Dots_Width = 8;
        public static readonly int Dots_BorderWidth = 1;
        /// <summary>
        /// Half of Dots_Height: 8 / 2 = 4, which rounds an 8 by 8 dot into a circle; it stays round
        /// only if Dots_Width changes along with Dots_Height.
        /// </summary>
        public static readonly int Dots_CornerRadius = Dots_Height / 2;
        public static readonly double Dots_DefaultMargin = 16;
        public static readonly int Dots_Maximum = 10;
        public static readonly int Dots_MarginTop = 20;
        public static readonly int Dots_MarginBottom = 10;
        public static readonly Thickness Dots_Margin = new Thickness(3, 0, 3, 0);

        // Exit Button
        public static readonly int ExitButtonHeight = 35;
        public static readonly int ExitButtonWidth = 35;
        public static readonly int ExitButtonMargin = 10;
        public static readonly string ExitButtonSource = "ExitButton.png";
        public static readonly Thickness iOSExitButtonMargin = new Thickness(0, 25, 0, 0);
        public static readonly Thickness AndroidExitButtonMargin = new Thickness(0, 0, 0, 0);

        // Defaults
        public static readonly Color DefaultBackgroundColor = Color.White;
        public static readonly Thickness FillTop = new Thickness(0);
        public static readonly Thickness DefaultTop = new Thickness(0, 40, 0, 0);
        public static readonly int StandardMargin = 30;
        public static readonly int StandardFontSize = 24;
        public static readonly int GridRowHeight = 800;
        public static readonly int GridPadding = 20;

        // Indexes
        public static readonly int MainStackIndex = 0;
        /// <summary>
        /// CarouselViewHelper reads the main grid's children by position: CarouselGridIndex for the
        /// carousel, NavigationIndex for the element whose opacity follows ExitButtonApply, and
        /// NavGridIndex for the navigation bar. If the grid is filled in another order, the casts
        /// there yield null.
        /// </summary>
        public static readonly int CarouselGridIndex = 0;
        public static readonly int NavGridIndex = 2;
        /// <summary>
        /// Unlike its neighbours, this indexes the navigation bar's StackLayout, not the main grid:
        /// back button at BackButtonIndex 0, dots at 1, next button at NextButtonIndex 2.
        /// </summary>
        public static readonly int DotsGridIndex = 1;
        public static readonly int BackButtonIndex = 0;
        public static readonly int NextButtonIndex = 2;

        // NavigationLayout Variables
        
        public static readonly int NavLayout_Height = 60;
        public static readonly double IPodPixelHeight = 1136;
        public static readonly double RatioOrientationLimit = 1.5;
        public static readonly int DefaultTopGridDim = 1;
        public static readonly int DefaultBottomGridDim = 1;
        /// <summary>
        /// Enum for determining the current navigation button type.
        /// </summary>
        public enum NavigationButtonType
        {
            Right,
            Left
        }

        #endregion
    }
}
