using System.Windows.Input;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DentalObjects;
using SylaNex.DentalObjects.Utils;
using SylaNex.Import.Common.Model.Preferences;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SylaNex.Import.Common.ViewModels;

/// <summary>
/// Dialog state for editing one preference's filter and target material. The model is never written
/// here; the owner reads SelectedFilter and SelectedMaterial after confirmation.
/// </summary>
public class MaterialMappingEditViewModel : ViewModelBase
{
    private MaterialFilter _selectedFilter;
    private readonly IReadOnlyCollection<Material> _materials;
    private IReadOnlyCollection<Material> _applicableMaterials;
    private Material _selectedMaterial;
    private bool _isMaterialFilterSelectionRequired = true;

    public MaterialMappingEditViewModel(MaterialPreference model, IReadOnlyCollection<MaterialFilter> materialFilters, IReadOnlyCollection<Material> materials, bool isMaterialFilterRequired)
    {
        Model = model;
        _isMaterialFilterSelectionRequired = isMaterialFilterRequired;
        MaterialFilters = materialFilters;
        // Preselects the filter whose Keyword equals the stored one. If none matches, it stays
        // null, and with a required filter no materials are offered.
        _selectedFilter = materialFilters.FirstOrDefault(x => x.Keyword == model.MaterialFilter);
        _materials = materials;
        _applicableMaterials = GetApplicableMaterials();
        // Only an exact name match is used at construction, so the stored target is preselected
        // only while it is still applicable. The class fallback applies once the applicable set
        // changes.
        _selectedMaterial = GetSelectedMaterial(false);
        CloseCommand = new RelayCommand(Close);
        ConfirmCommand = new RelayCommand(Confirm, CanConfirm);
    }
    /// <summary>
    ///     Model of the application preference being edited.
    /// </summary>
    public MaterialPreference Model { get; }

    /// <summary>
    ///     Gets the material filters of the selected work data configuration.
    /// </summary>
    public IReadOnlyCollection<MaterialFilter> MaterialFilters { get; }


    /// <summary>
    ///     Gets or sets the currently selected material filter.
    /// </summary>
    public MaterialFilter SelectedFilter
    {
        get { return _selectedFilter; }
        set
        {
            if (Set(() => SelectedFilter, ref _selectedFilter, value))
            {
                // Assigning the new set cascades through the ApplicableMaterials setter into a new
                // SelectedMaterial.
                ApplicableMaterials = GetApplicableMaterials();
                ((RelayCommand)ConfirmCommand).RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    ///     Gets the materials whose match number against the material filters
    ///     is equal to <see cref="SelectedFilterIndex" />.
    /// </summary>
    public IReadOnlyCollection<Material> ApplicableMaterials
    {
        get { return _applicableMaterials; }
        set
        {
            if (Set(() => ApplicableMaterials, ref _applicableMaterials, value))
            {
                // After a change, a material of the same class as the stored target is accepted.
                // For example, "Zr_14" is picked for a stored "Zr_12". The result is null if
                // neither an exact nor a class match exists.
                SelectedMaterial = GetSelectedMaterial(true);
                ((RelayCommand)ConfirmCommand).RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    ///     Gets or sets the currently selected target material.
    /// </summary>
    public Material SelectedMaterial
    {
        get { return _selectedMaterial; }
        set
        {
            if (Set(() => SelectedMaterial, ref _selectedMaterial, value))
            {
                ((RelayCommand)ConfirmCommand).RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    ///     Gets whether material mapping confirmation has been received.
    /// </summary>
    public bool IsConfirmed { get; private set; }

    /// <summary>
    ///     Gets the command to close the view.
    /// </summary>
    public ICommand CloseCommand { get; }

    /// <summary>
    ///     Gets the command to confirm the material mapping and close the view.
    /// </summary>
    public ICommand ConfirmCommand { get; }

    /// <summary>
    ///     Gets the index of the <see cref="SelectedFilter" /> in the <see cref="MaterialFilters" />.
    /// </summary>
    private int SelectedFilterIndex => MaterialFilters.TakeWhile(x => x != _selectedFilter).Count();

    /// <summary>
    ///     Gets or sets whether the material filter is required to select a target material for material preferences.
    /// </summary>
    public bool IsMaterialFilterSelectionRequired
    {
        get { return _isMaterialFilterSelectionRequired; }
        set
        {
            if (Set(nameof(IsMaterialFilterSelectionRequired), ref _isMaterialFilterSelectionRequired, value))
            {
                ((RelayCommand)ConfirmCommand).RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    ///     Occurs when the view model requests to be closed.
    /// </summary>
    public event EventHandler<EventArgs> CloseRequested;

    private void Close()
    {
        // After Confirm has raised CloseRequested, a later close does not raise it a second time.
        if (!IsConfirmed)
            CloseRequested?.Invoke(this, EventArgs.Empty);
    }

    private void Confirm()
    {
        // Set before raising the event, because the handler reads IsConfirmed to decide whether to
        // apply the selection.
        IsConfirmed = true;
        CloseRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Confirm is enabled only when the target name or filter keyword differs from the model.
    /// Reselecting the stored values keeps it disabled.
    /// </summary>
    private bool CanConfirm()
    {
        // Verify whether a material filter has been selected.
        if (IsMaterialFilterSelectionRequired && _selectedFilter == null)
            return false;
        // Verify whether a material has been selected.
        if (_selectedMaterial == null)
            return false;
        // Verify whether anything has been modified.
        if (_selectedMaterial.ShortName != this.Model.TargetName ||
            _selectedFilter?.Keyword != this.Model.MaterialFilter)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    ///     Determines the materials whose match number is equal to the <see cref="SelectedFilterIndex" />.
    /// </summary>
    private IReadOnlyCollection<Material> GetApplicableMaterials()
    {
        // Without a required filter, every loaded material is offered regardless of the selected
        // filter.
        if (!IsMaterialFilterSelectionRequired)
            return _materials;
        // With a required filter but none selected, nothing is offered. No material can then be
        // chosen, and Confirm stays disabled.
        if (_selectedFilter == null)
            return [];
        return _materials
            .Where(IsMaterialApplicable)
            .ToList();
    }

    /// <summary>
    ///     Gets the material representing the preselected value of the material preference. It attempts to perform an exact match and
    ///     then tries to determine a match independent of the technical dimension.
    /// </summary>
    /// <param name="enableClassMatch">
    ///     Indicated whether a match independent of the technical dimension is allowed when <see cref="Material.ShortName" />
    ///     cannot be matched exactly.
    /// </param>
    private Material GetSelectedMaterial(bool enableClassMatch)
    {
        // An exact match anywhere in the list wins over an earlier same-class material.
        return this._applicableMaterials.FirstOrDefault(x => x.ShortName == Model.TargetName) ??
               (enableClassMatch ? this._applicableMaterials.FirstOrDefault(x => GetMaterialClass(x.ShortName) == GetMaterialClass(Model.TargetName)) : null);
    }

    /// <summary>
    ///     Determines whether the material's match number matches the <see cref="SelectedFilterIndex" />.
    /// </summary>
    private bool IsMaterialApplicable(Material material)
    {
        if (!IsMaterialFilterSelectionRequired)
            return true;
        // A material belongs only to the first filter whose Regexp matches it. A name matched by
        // filters 0 and 2 is offered only under filter 0. A selected filter missing from
        // MaterialFilters gets index Count and matches nothing.
        return GetMatchNumber(material) == SelectedFilterIndex;
    }

    /// <summary>
    ///     Determines the match number of the material's short name against the material filter.
    /// </summary>
    /// <returns>Returns -1 in case there is no match, the match number otherwise.</returns>
    private int GetMatchNumber(Material material)
    {
        // The result is the position in MaterialFilters, so filter order decides which filter
        // claims a name.
        int matchNumber = 0;
        foreach (MaterialFilter filter in MaterialFilters)
        {
            // The pattern is unanchored, so a match anywhere in ShortName counts.
            if (Regex.IsMatch(material.ShortName, filter.Regexp))
                return matchNumber;
            matchNumber++;
        }
        return -1;
    }
    private static string GetMaterialClass(string name)
    {
        // The class is the part before the first underscore, e.g. "Zr_12_A" gives "Zr". A name
        // without an underscore is its own class.
        int firstSeparator = name.IndexOf('_');
        if (firstSeparator == -1)
            return name;
        return name.Substring(0, firstSeparator);
    }
}
