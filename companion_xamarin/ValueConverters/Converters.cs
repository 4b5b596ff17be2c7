/*
 * Value converters used by the XAML pages: battery level to icon name, bool to Yes/No text, bool
 * inversion, and an ItemTapped event's item for commands.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace companion_xamarin.ValueConverters
{
    public class IntToBatteryIconConverter : IValueConverter
    {
        // 0-100 maps to battery_0 .. battery_100 in steps of 25.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not an int, null included, counts as 0. The level is then clamped
            // to 0-100.
            int level = Math.Max(0, Math.Min(100, value is int n ? n : 0));
            // Adding 12 rounds to the nearest step: 37 gives 49/25=1, which is battery_25; 38
            // gives 50/25=2, which is battery_50; 100 gives battery_100.
            return $"battery_{(level + 12) / 25 * 25}.png";
        }

        /// <summary>
        /// This converter works one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class BoolToStringConverter : IValueConverter
    {
        /// <summary>
        /// Only a boolean true gives "yes"; false, null or any other value gives "no".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b && b ? Resources.AppResources.yes : Resources.AppResources.no;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InverseBoolConverter : IValueConverter
    {
        /// <summary>
        /// A non-bool or null value converts to true. ConvertBack is the same inversion, so a
        /// two-way binding stays symmetric.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    public class SelectedItemEventArgsToSelectedItemConverter : IValueConverter
    {
        /// <summary>
        /// An ItemTappedEventArgs is tried first, then a SelectedItemChangedEventArgs. Any other
        /// value gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (value as ItemTappedEventArgs)?.Item ?? (value as SelectedItemChangedEventArgs)?.SelectedItem;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
