using SylaNex.Import.Common.Model.Constructions;
using SylaNex.Import.Common.Views;

namespace SylaNex.Import.Common;

/// <summary>
/// Helper to show the <see cref="MaterialSelectionControl"/>.
/// </summary>
public interface IMaterialSelectionHelper
{
    /// <summary>
    /// Shows the <see cref="MaterialSelectionControl"/> on a separate view.
    /// </summary>
    /// <param name="container">A <see cref="ConstructionContainer"/> instance.</param>
    /// <param name="isMaterialFilterSelectionRequired">Whether to force show the material filter combo box; see <see cref="DentalObjectsUtils.IsMaterialFilterRequired(DocumentInfo)"/>.</param>
    /// <param name="preferredMaterialFilter">The value of the <see cref="MaterialFilter.Keyword"/>, if any suggested.</param>
    /// <param name="title">The window title.</param>
    /// <returns>An <see cref="IMaterialSelection"/> object describing the user selection of materials, or a null if aborted.</returns>
    IMaterialSelection SelectMaterials(ConstructionContainer container, bool isMaterialFilterSelectionRequired, string? preferredMaterialFilter, string title);
}
