/*
 * Rearranges a page's content for the current orientation. It takes the child views out of the
 * page's grid, left-aligns labels in landscape and centers them in portrait, then lays the views
 * out in two columns or in one. That new layout replaces the ScrollView's content. Landscape means
 * width greater than height, so equal sizes count as portrait.
 */
using wizard_xamarin.Global;
using Xamarin.Forms;

namespace wizard_xamarin.Helpers
{
    public static class SideBySideLayoutHelper
    {
        public static bool IsLandscape(double PageWidth, double PageHeight)
        {
            return PageWidth > PageHeight;
        }

        public static void ApplyLandscapeLayout(ScrollView mainScrollView, double PageWidth, double PageHeight)
        {
            // The ScrollView content must be a Grid, or this cast throws.
            var elementsOnPage = CopyElementsOnPage((Grid)mainScrollView.Content);

            ChangeTextAlignment(IsLandscape(PageWidth, PageHeight), elementsOnPage);

            var layout = IsLandscape(PageWidth, PageHeight) ? GenerateLandscapeGrid(elementsOnPage) : GeneratePortraitGrid(elementsOnPage);

            // Create a Container to Apply the Change on the Grid
            // the grid has two columns in horizontal mode and one column in vertical mode

            var gridContainer = new Grid
            {
                VerticalOptions = LayoutOptions.Fill                
            };

            gridContainer.Children.Add(layout);

            // Apply the Container

            mainScrollView.Content = gridContainer;
        }

        private static View[] CopyElementsOnPage(Grid grid)
        {
            View[] elementsOnPage;

            // When the child at MainStackIndex is itself a Grid, the views come from that nested
            // grid. ApplyLandscapeLayout wraps its own output this way, one grid inside another.
            if (grid.Children[Constants.MainStackIndex].GetType() == typeof(Grid))
            {
                var childGrid = grid.Children[Constants.MainStackIndex] as Grid;

                elementsOnPage = new View[childGrid.Children.Count];

                // The array length equals the child count, and filling starts at index
                // MainStackIndex.
                childGrid.Children.CopyTo(elementsOnPage, Constants.MainStackIndex);
            }
            else
            {
                elementsOnPage = new View[grid.Children.Count];

                grid.Children.CopyTo(elementsOnPage, Constants.MainStackIndex);
            }

            return elementsOnPage;
        }

        private static void ChangeTextAlignment(bool IsLandscape, View[] elementsOnPage)
        {
            // The foreach casts every view to StackLayout, so a view of any other type throws
            // InvalidCastException. Only children whose exact type is Label are realigned, and
            // only inside a nested StackLayout at MainStackIndex.
            foreach (StackLayout stack in elementsOnPage)
            {
                if (stack.Children[Constants.MainStackIndex].GetType() == typeof(StackLayout))
                {
                    foreach (var item in ((StackLayout)stack.Children[Constants.MainStackIndex]).Children)
                    {
                        if (item.GetType() == typeof(Label))
                        {
                            if (IsLandscape)
                            {
                                ((Label)item).HorizontalTextAlignment = TextAlignment.Start;
                            }
                            else
                            {
                                ((Label)item).HorizontalTextAlignment = TextAlignment.Center;
                            }
                        }
                    }
                }
            }
        }

        private static Grid GenerateLandscapeGrid(View[] elementsOnPage)
        {
            var result = new Grid();

            var totalElements = elementsOnPage.Length;

            result.VerticalOptions = LayoutOptions.CenterAndExpand;

            result.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            result.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            for (var i = 0; i < totalElements; i++)
            {
                // Even indices go to column 0 and odd ones to column 1, and each even index adds a
                // new star row. Example: 5 views give 3 rows, with views 0, 2 and 4 in column 0 at
                // rows 0 to 2, and views 1 and 3 in column 1 at rows 0 and 1.
                var columnIndex = (i + 1) % 2 == 0 ? 1 : 0;

                if (columnIndex == 0)
                {
                    // Sum Row Count
                    result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    result.Children.Add(elementsOnPage[i], columnIndex, i / 2);
                }
                else
                {
                    result.Children.Add(elementsOnPage[i], columnIndex, (i - 1) / 2);
                }
            }

            return result;
        }

        private static Grid GeneratePortraitGrid(View[] elementsOnPage)
        {
            var result = new Grid();

            var totalElements = elementsOnPage.Length;

            // Each view gets one equal star row, stacked in the original order.
            for (var i = 0; i < totalElements; i++)
            {
                result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                result.Children.Add(elementsOnPage[i], 0, i);
            }

            return result;
        }
    }
}
