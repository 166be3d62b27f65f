using SylaNex.DentalObjects;

namespace SylaNex.Import.Common.ViewModels;

/// <summary>
/// Describes a basic filter selector for WPC materials.
/// </summary>
public interface IMaterialFilterSelector
{
    void ShowMaterialFilterSelection();

    void DeletePreferredMaterialFilter();

    void ApplyMaterialFilterSelection(MaterialFilter selectedFilter);

    void CancelMaterialFilterSelection();
}
