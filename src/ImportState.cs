namespace SylaNex.Import.Common;

/// <summary>
/// Represents the current state of the project import (last import task executed before saving).
/// </summary>
/// <remarks>
/// SylaNex import states should generally be returned by <see
/// cref="ChairsideImporterFactoryBase{TSettings, TIntegratedProjectUtils}.GenerateTreatments(Views.IDatabaseImportPreferences, bool)"/>.
/// </remarks>
public enum ImportState
    : int
{
    /// <summary>
    /// Import completed without errors or conflicts.
    /// </summary>
    Success = 0,

    /// <summary>
    /// The import requires confirmation of overwrite data which otherwise would be overwritten.
    /// </summary>
    OverwriteConfirmationRequired = 1,

    /// <summary>
    /// The import was not possible because a part of the data was already locked, for example.
    /// </summary>
    DataTransferIncomplete = 2,

    /// <summary>
    /// The import requires the resolution of a conflict caused by a relation between the project objects...
    /// </summary>
    ConflictResolvingRequired = 3,

    /// <summary>
    /// ... but no valid relation was found (for instance, the relation could not be established on the currently available data).
    /// </summary>
    Error = 4,

    /// <summary>
    /// An non-unique materials mapping returned non-unique results that the user would have to select from more than one possibility.
    /// </summary>
    MaterialMappingNonUnique = 5,

    /// <summary>
    /// A non-unique practice mapping returned non-unique results that the user would have to select from more than one possibility.
    /// </summary>
    PracticeMappingNonUnique = 6
}
