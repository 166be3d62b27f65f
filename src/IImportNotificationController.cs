using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Hardcodet.Wpf.TaskbarNotification;

using SylaNex.DentalObjects.Controllers;

namespace SylaNex.Import.Common;

/// <summary>
/// Defines an application-wide notification controller that defines the icon to show in the tray bar  as well as a popup that (<see 
/// cref="GalaSoft.MvvmLight.Messaging.Messenger.Default"/>) can be requested.
/// </summary>
/// <remarks>
/// Visibility of the tray icon and popup depend on preference settings. For example, if the user chooses <see 
/// cref="ImportSelectionStrategy.Auto"/>, both the tray icon and the popup are hidden, because the import is already completed once the save event 
/// was triggered and no further user interaction is possible.
/// </remarks>
public interface IImportNotificationController
    : INotifyPropertyChanged
{
    /// <summary>
    /// Gets or sets the current import that is displayed in the <see cref="ImportPopupWindow"/>.
    /// </summary>
    ImportInfo? ActiveProject { get; set; }

    /// <summary>
    /// Gets or sets the tray icon reference (as defined in the XAML binding).
    /// </summary>
    TaskbarIcon? TaskbarIcon { get; set; }

    /// <summary>
    /// Gets the tray icon's image source (the application icon).
    /// </summary>
    ImageSource Icon { get; }

    /// <summary>
    /// Gets or sets the importer controller of the loaded WPC.
    /// </summary>
    ITreatmentPresenter? Controller { get; set; }

    /// <summary>
    /// Gets the plugin name that is used for scanning, e.g. CefaImport.
    /// </summary>
    string ScanImportName { get; }

    /// <summary>
    /// Gets a list of menu items to display in the context menu of the currently selected project (listed in <see cref="ActiveProject"/>).
    /// </summary>
    List<ImportConflictResolverMenuItem> ContextMenuForActiveProject { get; }

    /// <summary>
    /// Gets a list of menu items to display in the context menu of a <see cref="Projects"/> entry.
    /// </summary>
    List<ImportConflictResolverMenuItem> GetContextMenuItems(ImportInfo ii);

    /// <summary>
    /// Gets the number of currently registered #projects in <see cref="Projects"/>.
    /// </summary>
    int ImportedProjectCount { get; }

    /// <summary>
    /// Gets the number of currently registered #projects in <see cref="Projects"/> containing conflict data.
    /// </summary>
    int ConflictProjectCount { get; }

    /// <summary>
    /// Gets the collection of currently registered projects.
    /// </summary>
    ObservableCollection<ImportInfo> Projects { get; }

    /// <summary>
    /// Gets a collection of column definitions to be displayed by the popup's datagrid (see <see cref="ImportInfoTemplate"/>.
    /// </summary>
    ObservableCollection<ColumnInfo> ColumnsInPopup { get; }

    /// <summary>
    /// Gets the datagrid logic of the popup which is used to display available <see cref="ImportInfo"/> entries.
    /// </summary>
    DataTemplate ImportInfoTemplate { get; }

    /// <summary>
    /// Calls the <see cref="ResolveConflict"/> method for the active project.
    /// </summary>
    void ResolveConflictActiveProject();

    /// <summary>
    /// Loads the <see cref="ImportInfo"/> of the active project.
    /// </summary>
    void LoadActiveProject();

    /// <summary>
    /// Runs the quick action for the active project, which depends on whether a conflict is present or three are 
    /// pending changes.
    /// </summary>
    void QuickActionActiveProject();

    /// <summary>
    /// Adds a new project to the projects registered in the popup window.
    /// </summary>
    /// <param name="info">An instance of <see cref="ImportInfo"/> with available information about the project and the import's success or failure, for example (see 
    /// <see cref="ImportState"/>).</param>
    void AddProject(ImportInfo info);

    /// <summary>
    /// Removes an existing project from the projects registered in the popup window.
    /// </summary>
    /// <param name="info">An instance of <see cref="ImportInfo"/> with available information about the project and the import's success or failure, for example (see 
    /// <see cref="ImportState"/>).</param>
    void RemoveProject(ImportInfo info);

    /// <summary>
    /// Logs an error in the current application's log stream.
    /// </summary>
    /// <param name="errorMessage">An error message.</param>
    void ShowError(string errorMessage);

    /// <summary>
    /// Checks whether a given project with given ID is already listed in one or more projects that contains import errors.
    /// </summary>
    /// <param name="projectId">A project ID.</param>
    /// <returns></returns>
    bool IsProjectAlreadyListedWithImportErrors(string projectId);
}
