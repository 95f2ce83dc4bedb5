using System;
using System.Globalization;
using System.Text;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// The value converters the views pass to WithConversion. By name, WithConversion("TimerText")
/// finds the same ones. Timer texts count whole seconds, rounded up, in the game's "1d2h3m4s" form.
/// </summary>
public static class Converters
{
    /// <summary>
    /// TimerText parameter: every unit from the largest down to seconds.
    /// </summary>
    public const int Second = 4;

    /// <summary>string.Format(parameter, value); without a parameter, the value's text.</summary>
    public static readonly IMvxValueConverter StringFormat = new StringFormatConverter();
    public static readonly IMvxValueConverter Not = new global::Not();
    public static readonly IMvxValueConverter NotNull = new NullConverter(false);
    public static readonly IMvxValueConverter IsNull = new NullConverter(true);
    /// <summary>The value equals the parameter (a string parameter compares texts, null as empty).</summary>
    public static readonly IMvxValueConverter EqualTo = new EqualToConverter(true);
    public static readonly IMvxValueConverter NotEqualTo = new EqualToConverter(false);
    public static readonly IMvxValueConverter GreaterThan = new GreaterThanConverter(false);
    public static readonly IMvxValueConverter GreaterThanOrEqualTo = new GreaterThanConverter(true);
    public static readonly IMvxValueConverter BooleanToGameObjectActive = new BooleanToGameObjectActiveConverter();
    /// <summary>
    /// Seconds as a timer text. An int parameter is how many units are shown, from the largest one
    /// that is not zero: 2 shows 3725 s as "1h2m". TimerType.None (or Second) shows every unit,
    /// TimerTextType.MINUTES_SECONDS shows whole minutes and seconds ("62m5s").
    /// </summary>
    public static readonly IMvxValueConverter TimerText = new TimerTextConverter();
    /// <summary>
    /// Seconds rounded up to the ContestVoteTimerType unit, shown with every unit down to it:
    /// 3725 s by the minute is "1h3m".
    /// </summary>
    public static readonly IMvxValueConverter ContestVoteTimerText = new ContestVoteTimerTextConverter();
    /// <summary>An amount of currency with thousands separators: 12500 is "12,500".</summary>
    public static readonly IMvxValueConverter ObjectToCurrentyStringIcon = new CurrencyTextConverter();

    private static readonly long[] UnitSeconds = { 86400, 3600, 60, 1 };
    private static readonly string[] UnitNames = { "d", "h", "m", "s" };

    /// <summary>
    /// Shows unitCount units from the largest that is not zero, none smaller than smallestUnit
    /// seconds, after rounding up to whole smallestUnits. Nothing left shows "0" of the smallest unit.
    /// </summary>
    internal static string TimeText(double seconds, int unitCount, long smallestUnit)
    {
        long left = (long)Math.Ceiling(Math.Max(0d, seconds) / smallestUnit) * smallestUnit;
        var text = new StringBuilder();
        for (int i = 0; i < UnitSeconds.Length && unitCount > 0 && UnitSeconds[i] >= smallestUnit; i++)
        {
            long n = left / UnitSeconds[i];
            left %= UnitSeconds[i];
            if (n == 0 && text.Length == 0 && UnitSeconds[i] != smallestUnit)
            {
                continue;
            }
            text.Append(n).Append(UnitNames[i]);
            unitCount--;
        }
        return text.ToString();
    }

    internal static double ToDouble(object value)
    {
        return value == null ? 0d : System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    private class StringFormatConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = parameter as string;
            if (format == null)
            {
                return value == null ? string.Empty : value.ToString();
            }
            return string.Format(culture, format, value);
        }
    }

    private class NullConverter : MvxValueConverter
    {
        private readonly bool _isNull;

        public NullConverter(bool isNull)
        {
            _isNull = isNull;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) == _isNull;
        }
    }

    private class EqualToConverter : MvxValueConverter
    {
        private readonly bool _equal;

        public EqualToConverter(bool equal)
        {
            _equal = equal;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool same;
            if (parameter is string text)
            {
                same = (value == null ? string.Empty : value.ToString()) == text;
            }
            else if (value == null || parameter == null)
            {
                same = value == parameter;
            }
            else
            {
                same = Equals(value, MvxValueCoercion.Coerce(parameter, value.GetType()));
            }
            return same == _equal;
        }
    }

    private class GreaterThanConverter : MvxValueConverter
    {
        private readonly bool _orEqual;

        public GreaterThanConverter(bool orEqual)
        {
            _orEqual = orEqual;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            double v = ToDouble(value), limit = ToDouble(parameter);
            return _orEqual ? v >= limit : v > limit;
        }
    }

    private class BooleanToGameObjectActiveConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)MvxValueCoercion.Coerce(value, typeof(bool));
        }
    }

    private class TimerTextConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double seconds = ToDouble(value);
            if (parameter is TimerTextType)
            {
                long whole = (long)Math.Ceiling(Math.Max(0d, seconds));
                return string.Format("{0}m{1}s", whole / 60, whole % 60);
            }
            int units = parameter is TimerType || parameter == null ? Second : System.Convert.ToInt32(parameter);
            return TimeText(seconds, units <= 0 ? Second : units, 1);
        }
    }

    private class ContestVoteTimerTextConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long unit = parameter == null ? 1 : System.Convert.ToInt64(parameter);
            return TimeText(ToDouble(value), Second, unit);
        }
    }

    private class CurrencyTextConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:N0}", value);
        }
    }
}
