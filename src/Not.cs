using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// Negates a bool both ways (so it also serves two-way bindings).
/// </summary>
public class Not : MvxValueConverter
{
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(bool)MvxValueCoercion.Coerce(value, typeof(bool));
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Convert(value, targetType, parameter, culture);
    }
}
