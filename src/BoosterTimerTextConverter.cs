using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

/// <summary>
/// A booster's remaining seconds as a timer text of as many units as the parameter says; no text
/// when no booster runs (zero or less, -1 for none).
/// </summary>
public class BoosterTimerTextConverter : MvxValueConverter
{
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        double seconds = Converters.ToDouble(value);
        if (seconds <= 0)
        {
            return string.Empty;
        }
        return Converters.TimeText(seconds, parameter == null ? Converters.Second : System.Convert.ToInt32(parameter), 1);
    }
}
