using System.Globalization;
using System.Windows.Data;

using SylaNex.Base.WorkParameters.Model.Materials;

using SylaNex.Import.Common.Model.Constructions;
using SylaNex.Import.Common.Views;

namespace SylaNex.Import.Common.Converters;

/// <summary>
/// An <see cref="IMultiValueConverter"/> between the actual selected <see cref="WorkDefinition"/> and a <see cref="ConstructionView"/> object in
/// order to possibly display additional useful information in the combobox items in the <see
/// cref="MaterialSelectionControl.MaterialSelectionTemplate"/> data template.
/// </summary>
public sealed class MaterialApplicableTeethConverter : IMultiValueConverter
{
    /// <inheritdoc cref="IMultiValueConverter.Convert(object[], Type, object, CultureInfo)"/>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // values[0] must be the selected WorkDefinition and values[1] the ConstructionView. Any
        // other order or type, or fewer values (such as unset bindings), gives an empty string.
        if (values.Length >= 2 && values[0] is WorkDefinition wpDef && values[1] is ConstructionView scv)
        {
            return scv.GetApplicableTeethSuffix(wpDef);
        }

        return string.Empty;
    }

    /// <inheritdoc cref="IMultiValueConverter.ConvertBack(object, Type[], object, CultureInfo)"/>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // Bindings using this converter must be one-way, because this always throws.
        throw new NotImplementedException();
    }
}
