/*
 * Formats a date with the short date pattern of the current culture, so the same value prints
 * differently on devices set to other locales.
 */
using System;
using System.Globalization;

namespace companion_xamarin.Helpers
{
    public static class DateHelper
    {
        public static string GetFormattedDate(DateTime dateTime)
        {
            return dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }
    }
}
