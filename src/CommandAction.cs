namespace SylaNex.Import.Common;

/// <summary>
/// Defines available command actions such as overriding or cancelling the import or showing import errors in detail.
/// </summary>
public enum CommandAction
    : int
{
    // for ImportInfo
    OpenDentalProject,
    /// <summary>
    /// Members take consecutive ints from 0 in declaration order, so inserting one renumbers all
    /// the values after it.
    /// </summary>
    OpenDentalProjectInExplorer,
    OpenOriginProjectInExplorer, // SylaNex / Straumann only
    RemoveProject,

    // overriding a conflict
    OverrideProject,
    KeepProject,
    ResolveConflict,

    // import errors 
    ShowChanges,
    ShowErrors,
    DeleteProjectImportTriggerFile
}
