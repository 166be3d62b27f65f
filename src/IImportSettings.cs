namespace SylaNex.Import.Common;

/// <summary>
/// Describes the static settings of a concrete import application.
/// </summary>
public interface IImportSettings
{
    /// <summary>
    /// Gets the ID of the import, used as a prefix for the material preference cache files.
    /// </summary>
    static abstract string ImportId { get; }

    /// <summary>
    /// Gets whether the default material filter of the loaded WPC is set as preferred if no filter is preferred yet.
    /// </summary>
    static abstract bool ForceUseDefaultMaterialFilter { get; }

    /// <summary>
    /// Gets whether the import handles abutment materials.
    /// </summary>
    static abstract bool IsAbutmentMaterialImport { get; }
}
