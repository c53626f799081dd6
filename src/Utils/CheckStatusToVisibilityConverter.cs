/*
 * Maps a step's status to a WPF Visibility for one-way bindings, so an element shows only for a
 * failed step.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ArcSetup.Utils
{
    /// <summary>
    /// Shows an element only while a step's status is Failure.
    /// </summary>
    public class CheckStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-CheckStatus value becomes a null nullable, which never equals Failure,
            // so it collapses.
            return value as CheckStatus? == CheckStatus.Failure ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
