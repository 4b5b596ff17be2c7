/*
 * STAND-IN for DLToolkit.Forms.Controls.FlowListView (not served): a ListView that holds its flow
 * items, column count, column template, last tapped item and tapped command. Tap runs what a
 * user's tap on an item does.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1);
        /// <summary>
        /// Setting this lays out no rows in this stub. DLToolkit's FlowListView groups the items
        /// into rows of FlowColumnCount cells for the list.
        /// </summary>
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView));
        public static readonly BindableProperty FlowLastTappedItemProperty = BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView));

        public int FlowColumnCount { get => (int)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }
        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public object FlowLastTappedItem { get => GetValue(FlowLastTappedItemProperty); set => SetValue(FlowLastTappedItemProperty, value); }
        public ICommand FlowItemTappedCommand { get => (ICommand)GetValue(FlowItemTappedCommandProperty); set => SetValue(FlowItemTappedCommandProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }

        /// <summary>
        /// This stub has no FlowItemTapped event, which DLToolkit's FlowListView also raises on a
        /// tap.
        /// </summary>
        public void Tap(object item)
        {
            FlowLastTappedItem = item;
            if (FlowItemTappedCommand?.CanExecute(item) == true) FlowItemTappedCommand.Execute(item);
        }
    }
}
