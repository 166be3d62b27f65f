using DentalConfig;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects;
using SylaNex.DentalObjects.Utils;
using SylaNex.Import.Common.Model.Preferences;
using SylaNex.Import.Common.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SylaNex.Base.WorkParameters.DAO;

namespace SylaNex.Import.Common.ViewModels;

/// <summary>
/// One cache row in the settings: lists its mappings, edits or deletes them, and manages the
/// preferred filter. Every accepted change is persisted through the cache manager immediately.
/// </summary>
public abstract class MaterialPreferenceCacheViewModelBase : ViewModelBase, IMaterialFilterSelector
{
    /// <summary>
    ///     Storage for <see cref="MaterialFilterDetails"/>.
    /// </summary>
    private MaterialFilterBaseViewModel _materialFilterDetails;

    /// <summary>
    ///     Link to the material filter definition in the related work parameters (if available).
    /// </summary>
    private MaterialFilterDefinition _materialFilterDefinition;

    /// <summary>
    ///     Link to the manager instance to save changes with.
    /// </summary>
    private readonly IMaterialPreferenceCacheManager _cacheManager;

    /// <summary>
    ///     Occurs when the deletion of this instance is requested.
    /// </summary>
    public event Action<MaterialPreferenceCacheViewModelBase> RequestDelete;

    public ObservableCollection<MaterialPreferenceViewModel> MaterialPreferenceList { get; } = [];

    public MaterialPreferenceCacheViewModelBase(MaterialPreferenceCache cache, WorkParamsInfo relatedWorkParamsInfo, IMaterialPreferenceCacheManager cacheManager)
    {
        Cache = cache;
        RelatedWorkParamsInfo = relatedWorkParamsInfo;
        _cacheManager = cacheManager;

        // Without related work params, or when the lookup fails, the filter definition stays null.
        // A successful lookup without a result gets an empty definition.
        if (relatedWorkParamsInfo != null)
        {
            OpResult<MaterialFilterDefinition> materialFilterRes = Utils.GetMaterialFilter(relatedWorkParamsInfo);
            if (materialFilterRes.Success)
                _materialFilterDefinition = materialFilterRes.Result ?? new MaterialFilterDefinition();
        }

        // Populate the import/target-material mapping from the persisted material preferences.
        foreach (Model.Preferences.MaterialPreference entry in Cache.MaterialPreferenceList)
            this.MaterialPreferenceList.Add(new MaterialPreferenceViewModel(entry, this));

        this.DeleteCommand = new RelayCommand(ExecuteDelete);
        this.EditMappingCommand = new RelayCommand<MaterialPreferenceViewModel>(EditMapping);
        this.DeleteMappingCommand = new RelayCommand<MaterialPreferenceViewModel>(DeleteMapping);

        // Starts in read mode showing the stored preferred filter.
        this.MaterialFilterDetails = new MaterialFilterReadViewModel(this.Cache.PreferredMaterialFilter, this, this._materialFilterDefinition);
    }

    /// <summary>
    ///     Gets the related cache.
    /// </summary>
    public Model.Preferences.MaterialPreferenceCache Cache { get; }

    /// <summary>
    ///     Gets the preferred material filter.
    /// </summary>
    public string PreferredMaterialFilter => this.Cache.PreferredMaterialFilter;

    /// <summary>
    ///     Gets whether there is a preferred material filter specified.
    /// </summary>
    public bool IsPreferredMaterialFilterSpecified => this.Cache.PreferredMaterialFilterSpecified;

    /// <summary>
    ///     Gets whether the material filter is required to select a target material for material preferences.
    /// </summary>
    public bool IsMaterialFilterRequired => this.Cache.IsMaterialFilterRequired;

    /// <summary>
    ///     Gets the command to delete the material preferences.
    /// </summary>
    public ICommand DeleteCommand { get; }

    /// <summary>
    ///     Gets the command to edit the target material of a material preference.
    /// </summary>
    public ICommand EditMappingCommand { get; }

    /// <summary>
    ///     Gets the command to delete a material preference.
    /// </summary>
    public ICommand DeleteMappingCommand { get; }

    /// <summary>
    ///     Link to the related work parameter info.
    /// </summary>
    public WorkParamsInfo RelatedWorkParamsInfo { get; }

    /// <summary>
    ///     Gets the material filter details view model (null if no filter has been selected as preferred).
    /// </summary>
    public MaterialFilterBaseViewModel MaterialFilterDetails
    {
        get => _materialFilterDetails;
        private set => this.Set(() => MaterialFilterDetails, ref _materialFilterDetails, value);
    }

    /// <summary>
    /// Called each time the edit dialog opens, so the choices are loaded fresh for every edit.
    /// </summary>
    protected abstract IReadOnlyCollection<Material> LoadMaterials();


    void IMaterialFilterSelector.ShowMaterialFilterSelection()
    {
        // Switches to edit mode; the cache is unchanged until Apply or Cancel.
        MaterialFilterDetails = new MaterialFilterWriteViewModel(_materialFilterDefinition, this.PreferredMaterialFilter, this);
    }

    void IMaterialFilterSelector.DeletePreferredMaterialFilter()
    {
        // The value lives on Cache, so the dependent properties must be raised by hand.
        Cache.PreferredMaterialFilter = null;
        RaisePropertyChanged(() => PreferredMaterialFilter);
        RaisePropertyChanged(() => IsPreferredMaterialFilterSpecified);
        _cacheManager.Persist(Cache);
        MaterialFilterDetails = new MaterialFilterReadViewModel(Cache.PreferredMaterialFilter, this, _materialFilterDefinition);
    }

    void IMaterialFilterSelector.ApplyMaterialFilterSelection(MaterialFilter selectedFilter)
    {
        string keyword = selectedFilter.Keyword;
        Cache.PreferredMaterialFilter = keyword;
        RaisePropertyChanged(() => PreferredMaterialFilter);
        RaisePropertyChanged(() => IsPreferredMaterialFilterSpecified);
        _cacheManager.Persist(Cache);
        MaterialFilterDetails = new MaterialFilterReadViewModel(keyword, this, _materialFilterDefinition);
    }

    void IMaterialFilterSelector.CancelMaterialFilterSelection()
    {
        // Discards the edit by rebuilding read mode from the stored value.
        MaterialFilterDetails = new MaterialFilterReadViewModel(Cache.PreferredMaterialFilter, this, _materialFilterDefinition);
    }

    private void ExecuteDelete()
    {
        RequestDelete.Invoke(this);
    }

    /// <summary>
    /// The dialog's close handler applies changes only after Confirm. Any other close leaves the
    /// model untouched.
    /// </summary>
    private void EditMapping(MaterialPreferenceViewModel parameter)
    {
        // Prepare the view model displaying a view to modify the association
        // between an imported material and a work parameter material.
        var viewModel = new MaterialMappingEditViewModel(
            parameter.Model,
            _materialFilterDefinition?.MaterialFilterList ?? [],
            LoadMaterials(),
            IsMaterialFilterRequired);

        // Display the view.
        viewModel.CloseRequested += (_, _) =>
        {
            // Exit if no edit has been done.
            if (!viewModel.IsConfirmed)
                return;

            // Update the existing model with the selection made by the user.
            if (viewModel.IsMaterialFilterSelectionRequired)
                parameter.Model.MaterialFilter = viewModel.SelectedFilter.Keyword;
            // Target name and display name always come from the selection. The filter keyword is
            // replaced only when a filter is required; otherwise the stored one is kept.
            parameter.Model.TargetName = viewModel.SelectedMaterial.ShortName;
            parameter.Model.TargetDisplayName = viewModel.SelectedMaterial.DisplayName;

            // The image is refreshed only for mappings that already have one. Mappings stored
            // without an image stay without it.
            if (parameter.UseImage)
            {
                parameter.Model.TargetMaterialImage = viewModel.SelectedMaterial.MaterialImage.Base64Content;
                parameter.Model.TargetMaterialImageName = viewModel.SelectedMaterial.MaterialImage.Name;
            }

            // Persist the association model changes.
            _cacheManager.Persist(Cache);

            // Notify the WPF framework about changes in the model.
            parameter.NotifyAboutChange();
        };

        // The handler must be attached before this call, because ShowDialog blocks and
        // confirmation is raised while the dialog runs.
        DisplayMaterialMappingEditView(viewModel);
    }

    /// <summary>
    /// The cache entry is removed first, so ContainsUserConfiguration reflects the deletion.
    /// </summary>
    private void DeleteMapping(MaterialPreferenceViewModel parameter)
    {
        // Remove the entry from the cache.
        Cache.Remove(parameter.Model);

        // Remove the entry from the view model.
        this.MaterialPreferenceList.Remove(parameter);

        // Delete the entire cache if it becomes unused.
        if (!Cache.ContainsUserConfiguration)
        {
            // The owner deletes the whole cache, so nothing is persisted. A cache with a preferred
            // filter is kept even without mappings.
            this.RequestDelete.Invoke(this);
            return;
        }

        // Persist the changes in case it should be kept.
        _cacheManager.Persist(Cache);
    }

    private void DisplayMaterialMappingEditView(MaterialMappingEditViewModel viewModel)
    {
        // Prepare the new/reused window displaying the material mapping edit view.
        Window mappingEditWindow = UI.CreateOrActivateToolWindow(
            new MaterialMappingEditView(viewModel),
            "ScanImportCommon.MaterialPreferencesSettings.EditMaterialMapping");
        // With the main window as owner, the modal dialog stays above it.
        mappingEditWindow.Owner = Application.Current.MainWindow;
        mappingEditWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

        // Display the view as a modal window.
        mappingEditWindow.ShowDialog();
    }
}
