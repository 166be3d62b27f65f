using SylaNex.Import.Common.Model.Constructions;

namespace SylaNex.Import.Common.Views;

/// <summary>
/// An interface that describes a view to select material definitions obtained from
/// a WPC for <see cref="Construction"/>s obtained from a CSD / DI file.
/// </summary>
public interface IMaterialSelection
{
    /// <summary>
    /// Gets whether the selection was accepted (either saved or temporarily).
    /// </summary>
    bool IsSelectionDone { get; }

    /// <summary>
    /// Gets whether material mapping preferences can be shown and edited.
    /// </summary>
    bool ShowMaterialName { get; }

    /// <summary>
    /// Gets the dictionary of constructions mapped onto the materials selected by the user and additional preferences
    /// to save for later sessions.
    /// </summary>
    IDictionary<ConstructionGroup, MaterialMappingPreferences> GetMaterialForGroups();
}
