/*
 * Arranges a bound list of items in a grid with MaxColumns columns, filling each row from left to
 * right. Setting MaxColumns adds the column definitions and lays the items out again. Assigning
 * ItemsSource runs OnItemsSourceChanged, which clears the rows and children, adds as many rows as
 * the item count needs, and places a view from CreateChildView in each cell; while MaxColumns is
 * 0 it places none. ItemTemplate is read only at those moments, so changing it later does not
 * rebuild the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GridView : Xamarin.Forms.Grid
    {
        public GridView()
        {
            InitializeComponent();

            // Uses whatever MaxColumns holds while the constructor runs, which is before any value
            // from markup or a binding is assigned; OnMaxColumnsChanged adds them for a later value.
            for (int i = 0; i < MaxColumns; i++) {
                this.ColumnDefinitions.Add(new ColumnDefinition());
            }

        }

        /// <summary>
        /// Only a change of this property rebuilds the grid. Changing the contents of a list that
        /// is already assigned does not.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(GridView),
                default(IEnumerable),
                propertyChanged: OnItemsSourceChanged
            );

        public static readonly BindableProperty MaxColumnsProperty =
           BindableProperty.Create(nameof(MaxColumns),
               typeof(int),
               typeof(GridView),
               null,
               propertyChanged: OnMaxColumnsChanged
           );

        public static readonly BindableProperty MaxRowsProperty =
           BindableProperty.Create(nameof(MaxRows),
               typeof(int),
               typeof(GridView),
               null
           );

        public static readonly BindableProperty ItemTemplateProperty =
           BindableProperty.Create(nameof(ItemTemplate),
               typeof(DataTemplate),
               typeof(GridView),
               default(DataTemplate)
           );

        public static readonly BindableProperty TileHeightProperty =
           BindableProperty.Create(nameof(TileHeight),
               typeof(float),
               typeof(GridView),
               null
           );

        /// <summary>
        /// Gets or sets the ItemsSource, much in the same way that the ListView's binding
        /// works.
        /// </summary>
        public IEnumerable ItemsSource
        {
            set
            {
                SetValue(ItemsSourceProperty, value);
            }

            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
        }

        /// <summary>
        /// The max colums of the grid.
        /// </summary>
        public int MaxColumns
        {
            set
            {
                SetValue(MaxColumnsProperty, value);
            }

            get
            {
                return (int)GetValue(MaxColumnsProperty);
            }
        }


        /// <summary>
        /// The max rows of the grid.
        /// </summary>
        public int MaxRows
        {
            set
            {
                SetValue(MaxRowsProperty, value);
            }

            get
            {
                return (int)GetValue(MaxRowsProperty);
            }
        }

        public DataTemplate ItemTemplate
        {
            set
            {
                SetValue(ItemTemplateProperty, value);
            }

            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }
        }

        public float TileHeight
        {
            set
            {
                SetValue(TileHeightProperty, value);
            }

            get
            {
                return (float)GetValue(TileHeightProperty);
            }
        }



        static void OnItemsSourceChanged(BindableObject bindable, object oldVal, object newVal)
        {
            var grid = (GridView)bindable;

            // Get the items pass in
            var source = newVal as IEnumerable;

            // Clear the spot for them
            grid.RowDefinitions?.Clear();
            grid.Children?.Clear();

            // Work out how many rows we need to atleast have
            IList list = grid.MaxColumns > 0 ? source as IList : null;
            // The row count is the item count divided by the column count, rounded up. For
            // example, 7 items over 3 columns give 2.33, so 3 rows. A source that is not an IList,
            // or a grid with no columns yet, gets no rows and no children.
            double requiredRows = list == null ? 0 : Math.Ceiling(list.Count / (float)grid.MaxColumns);

            if (list != null)
            {
                for (int row = 0; row < requiredRows; row++)
                {
                    grid.RowDefinitions?.Add(new RowDefinition());
                }

                for (int i = 0; i < list.Count; i++)
                {
                    // Items fill the grid row by row. With 3 columns, item 4 lands in column 4 % 3
                    // = 1 of row floor(4 / 3) = 1.
                    var c = i % grid.MaxColumns;
                    var r = (int)Math.Floor((float)i / grid.MaxColumns);

                    var child = grid.CreateChildView(list[i]);

                    // Each view in every row after the first gets a top margin of 20 units, which
                    // spaces the rows apart while the first row stays flush with the grid's top
                    // edge.
                    if (r > 0)
                    {
                        child.Margin = new Thickness(0, 20, 0, 0);
                    }

                    grid.Children?.Add(child, c, r);
                }
            }
        }

        static void OnMaxColumnsChanged(BindableObject bindable, object oldVal, object newVal)
        {
            var grid = (GridView)bindable;

            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < grid.MaxColumns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            OnItemsSourceChanged(grid, null, grid.ItemsSource);
        }

        View CreateChildView(object item)
        {
            // The item is applied through the shared template to the view it creates, so it is set
            // immediately before CreateContent, overwriting the previous item.
            ItemTemplate?.SetValue(BindableObject.BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }
    }
}
