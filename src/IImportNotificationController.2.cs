using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SylaNex.Import.Common
{
    /// <summary>
    /// Interface for the notification controller. It controls the interface and shares the data between the Tray application and the plugins.
    /// </summary>
    public interface IImportNotificationController : INotifyPropertyChanged
    {
        /// <summary>
        /// Get or set the active project
        /// </summary>
        ImportInfo ActiveProject { get; set; }

        /// <summary>
        /// Get or set the Taskbar Icon
        /// </summary>
        TaskbarIcon TaskbarIcon { get; set; }

        /// <summary>
        /// Get the icon
        /// </summary>
        ImageSource Icon { get; }


        /// <summary>
        /// Reference to the TreatmentPresenter
        /// </summary>
        ITreatmentPresenter Controller { get; set; }

        /// <summary>
        /// Get the plugin name that is used for scanning, e.g. CefaImport
        /// </summary>
        string ScanImportName { get; }

        /// <summary>
        /// Get the context menu items for the active project
        /// </summary>
        List<ImportConflictResolverMenuItem> ContextMenuForActiveProject { get; }

        /// <summary>
        /// Get the available resolves context menu items for a project
        /// </summary>
        /// <param name="ii">The project</param>
        /// <returns>A list of ConflictResolverMenuItems</returns>
        List<ImportConflictResolverMenuItem> GetContextMenuItems(ImportInfo ii);

        /// <summary>
        /// Get the number of projects that are already imported
        /// </summary>
        int ImportedProjectCount { get; }

        /// <summary>
        /// Get the number of projects that need conflict resolving
        /// </summary>
        int ConflictProjectCount { get; }

        /// <summary>
        /// Get the projects that contains columns that are available to open
        /// </summary>
        ObservableCollection<ImportInfo> Projects { get; }

        /// <summary>
        /// Get the available columns that are available to open
        /// </summary>
        ObservableCollection<ColumnInfo> ColumnsInPopup { get; }

        /// <summary>
        /// Get the template with informations to show over the bar element
        /// </summary>
        DataTemplate ImportInfoTemplate { get; }


        /// <summary>
        /// Solve the conflict programmatically for active project
        /// </summary>
        void ResolveConflictActiveProject();

        /// <summary>
        /// Load the active project
        /// </summary>
        void LoadActiveProject();


        /// <summary>
        /// Run the default action for active project which were chosen by the user
        /// </summary>
        void QuickActionActiveProject();

        /// <summary>
        /// Add a new project
        /// </summary>
        /// <param name="info">The new project <see cref="ImportInfo"/></param>
        void AddProject(ImportInfo info);

        /// <summary>
        /// Remove an exesting project
        /// </summary>
        /// <param name="info">The project to remove</param>
        void RemoveProject(ImportInfo info);

        /// <summary>
        /// Show an error with error message
        /// </summary>
        /// <param name="errorMessage">The error message</param>
        void ShowError(string errorMessage);
    }
}
