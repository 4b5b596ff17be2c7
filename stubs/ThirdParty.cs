/*
 * STAND-INS for third-party packages that no registry serves: PanCardView (CardsView,
 * CarouselView, ItemSwipedEventArgs) and Microsoft.AppCenter (Analytics, Crashes). Called members
 * only. CardsView keeps its items and selected index and shows the selected item through its
 * ItemTemplate; Analytics and Crashes record what they get, and Analytics prints each event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;
using PanCardView.Enums;
using PanCardView.EventArgs;

namespace PanCardView.Enums
{
    public enum ItemSwipeDirection { Left, Right, Up, Down }
}

namespace PanCardView.EventArgs
{
    public class ItemSwipedEventArgs : System.EventArgs
    {
        public ItemSwipedEventArgs(ItemSwipeDirection direction, int index, object item) { Direction = direction; Index = index; Item = item; }
        public ItemSwipeDirection Direction { get; }
        public int Index { get; }
        public object Item { get; }
    }
}

namespace PanCardView
{
    public delegate void CardsViewItemSwipedEventHandler(CardsView view, ItemSwipedEventArgs args);

    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView), propertyChanged: (view, oldValue, newValue) =>
        {
            if (newValue is INotifyCollectionChanged changing) changing.CollectionChanged += (sender, args) => ShowSelected(view, null, null);
            ShowSelected(view, oldValue, newValue);
        });
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay, propertyChanged: ShowSelected);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), propertyChanged: ShowSelected);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        List<object> Items()
        {
            var items = new List<object>();
            if (ItemsSource != null) foreach (var item in ItemsSource) items.Add(item);
            return items;
        }

        static void ShowSelected(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CardsView)bindable;
            var items = view.Items();
            var item = view.SelectedIndex >= 0 && view.SelectedIndex < items.Count ? items[view.SelectedIndex] : null;
            var card = item == null ? null : view.ItemTemplate?.CreateContent() as View ?? item as View;
            if (card != null && view.ItemTemplate != null) card.BindingContext = item;
            view.Content = card;
        }

        public event CardsViewItemSwipedEventHandler ItemSwiped;

        /// <summary>What a user's swipe does: move the selected index, then raise ItemSwiped.</summary>
        public void Swipe(ItemSwipeDirection direction)
        {
            var next = SelectedIndex + (direction == ItemSwipeDirection.Left ? 1 : -1);
            var items = Items();
            if (next < 0 || next >= items.Count) return;
            SelectedIndex = next;
            ItemSwiped?.Invoke(this, new ItemSwipedEventArgs(direction, next, items[next]));
        }
    }

    public class CarouselView : CardsView { }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string Name, IDictionary<string, string> Properties)> Events = new List<(string, IDictionary<string, string>)>();
        /// <summary>
        /// Unlike App Center, which queues the event to send to its service and drops it while
        /// analytics is disabled, this stub only adds it to the public Events list, which the real
        /// class does not have, and prints the name.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events) Events.Add((name, properties));
            Console.WriteLine("[analytics] " + name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// App Center attaches the properties to the error report, but this stub ignores them and
        /// only keeps the exception in Errors.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (Errors) Errors.Add(exception);
        }
    }
}
