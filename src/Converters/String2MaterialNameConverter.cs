using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

using DentalConfig;

namespace SylaNex.Import.Common.Converters;

/// <summary>
///  An <see cref="IValueConverter"/> to <see cref="ConfigBase.Translation"/> of material codes, such as R3, into textual
///  representations, such as "FastPress".
/// </summary>
internal class String2MaterialNameConverter : IValueConverter
{
    /// <inheritdoc cref="IValueConverter.Convert(object, Type, object, CultureInfo)"/>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null passes through unchanged.
        if (value == null)
        {
            return value;
        }

        if (value is string)
        {
            var retVal = value.ToString()!;
            // retVal starts as the code itself. The lookup key is the code plus
            // ".MaterialDescription", for example "R3.MaterialDescription".
            ConfigBase.Translation.TryTranslate($"{retVal}.MaterialDescription", ref retVal);
            return retVal;
        }
        // Non-string values are shown via ToString, without translation.
        return value.ToString()!;
    }

    #region Implementation of IValueConverter

    /// <inheritdoc cref="IValueConverter.ConvertBack(object, Type, object, CultureInfo)"/>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) // NOSONAR
    {
        // Bindings using this converter must be one-way, because this always throws.
        throw new NotImplementedException();
    }

    #endregion
}
