namespace SylaNex.Import.Common;

/// <summary>
/// Represents the current state of the project import (new, updated, case introduced...), *before* the import was committed.
/// </summary>
/// <remarks>
/// <see cref="ProjectState"/> will therefore be <see cref="Undefined"/> in most cases, and it is not used outside the
/// import (such as the tray icon).
/// </remarks>
public enum ProjectState
    : int
{
    /// <summary>
    /// No alert was triggered before the import, or no vital information is provided.
    /// </summary>
    Undefined = 0,

    /// <summary>
    /// Alert about a completely new import.
    /// </summary>
    New = 1,

    /// <summary>
    /// Alert about a project update.
    /// </summary>
    Updated = 2,

    /// <summary>
    /// Alert about changes to existing cases and introduction of new cases in an existing project.
    /// </summary>
    CaseNews = 3,
}
