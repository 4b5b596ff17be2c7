/*
 * Builds the layout's children from a bound item list: assigning ItemsSource runs
 * OnItemsSourceChanged, which clears the children and asks CreateChildView for one view per item,
 * made from ItemTemplate with that item as its binding context. ItemTemplate is read only when
 * ItemsSource changes, so it must be set first. A later change to the template leaves the existing
 * children as they are.
 */
using System.Collections;
using Xamarin.Forms;

namespace companion_xamarin.Views.Controls
{
    /// <summary>
    /// Enables ItemsSource and ItemTemplate properties, much in the same way that
    /// the ListView has. 
    /// </summary>
    public class ExtendedFlexLayout : FlexLayout
    {
        public ExtendedFlexLayout()
        {

        }
        /// <summary>
        /// Only a change of this property rebuilds the children. Adding items to a collection that
        /// is already assigned does not, because nothing else runs the callback.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(ExtendedFlexLayout),
                default(IEnumerable),
                propertyChanged: OnItemsSourceChanged
            );

        public static readonly BindableProperty ItemTemplateProperty =
           BindableProperty.Create(nameof(ItemTemplate),
               typeof(DataTemplate),
               typeof(ExtendedFlexLayout),
               default(DataTemplate)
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
        /// Gets or sets the data template used by each of the ItemSource.
        /// </summary>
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

        /// <summary>
        /// Handles the ItemsSourceProperty changed and updates the list of items.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldVal">Old object enumerator.</param>
        /// <param name="newVal">New object enumerator.</param>
        static void OnItemsSourceChanged(BindableObject bindable, object oldVal, object newVal)
        {

            // A null source, or a value that is not an IEnumerable, leaves the layout cleared and
            // empty.
            var items = newVal as IEnumerable;
            ExtendedFlexLayout layout = (ExtendedFlexLayout)bindable;

            // clear previous layout contents
            layout.Children.Clear();

            // loop through items and create views from template
            if (items != null)
            {
                // Children follow the source's enumeration order, with one view per item,
                // duplicates included.
                foreach (var item in items)
                    layout.Children.Add(layout.CreateChildView(item));
            }

        }

        /// <summary>
        /// Creates a new child view, setting its BindingContext and using the ItemTemplate property
        /// as a templace generator.
        /// </summary>
        /// <returns>The child view.</returns>
        /// <param name="item">New item to be contained in the child's binding context.</param>
        View CreateChildView(object item)
        {
            // The item is stored on the shared template and applied to the content it creates, so
            // it has to be set just before CreateContent. Each call overwrites the item from the
            // call before. The cast needs the template's root to be a View.
            ItemTemplate.SetValue (BindableObject.BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }
    }
}
