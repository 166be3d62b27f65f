namespace SylaNex.Import.Common;

/// <summary>
/// Defines available command actions such as overriding or cancelling the import or showing import errors in detail.
/// </summary>
public enum CommandAction
    : int
{
    // for ImportInfo
    /// <summary>
    /// Open the DentalProject with the default editor
    /// </summary>
    OpenDentalProject = 0,
    /// <summary>
    /// Open the DentalProject in Windows Explorer
    /// </summary>
    OpenDentalProjectInExplorer = 1,
    /// <summary>
    /// Open the folder the project was imported from in Windows Explorer. Values are fixed
    /// explicitly, so renumbering changes what stored or passed integers mean.
    /// </summary>
    OpenOriginProjectInExplorer = 2, // SylaNex / Straumann only
    /// <summary>
    /// Call remove command when user has chosen to remove the project
    /// </summary>
    RemoveProject = 3,

    // overriding a conflict
    /// <summary>
    /// Call override command when user has chosen to overwrite existing project with new one
    /// </summary>
    OverrideProject = 4,
    /// <summary>
    /// Call close column command when he close the new column
    /// </summary>
    KeepProject = 5,
    /// <summary>
    /// Resolve the conflict between the imported project and the existing one.
    /// </summary>
    ResolveConflict = 6,

    // import errors 
    /// <summary>
    /// Show the changes brought by the import.
    /// </summary>
    ShowChanges = 7,
    /// <summary>
    /// Show the errors raised during the import.
    /// </summary>
    ShowErrors = 8,
    DeleteProjectImportTriggerFile = 9
}
