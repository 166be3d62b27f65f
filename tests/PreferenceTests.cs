/*
 * Tests material preferences for scan import: the per-import cache manager, the cache's
 * case-insensitive mapping of imported material ids, and the view models that edit the preferred
 * filter and single mappings. The manager is chosen through its For<> type argument by one of two
 * nested settings types. These differ in whether the default filter is forced and whether the
 * import is for abutments. The constructor points the global import settings path at a per-process
 * temp folder and Dispose deletes it, so preference files the tests write stay there. Each test
 * builds fresh work parameters whose filter definition has Zirconia as its default.
 */
using DentalConfig;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects;
using SylaNex.Import.Common.Model.Preferences;
using SylaNex.Import.Common.ViewModels;
using Xunit;

namespace SylaNex.Import.Common.Tests;

public class PreferenceTests : IDisposable
{
    /// <summary>
    /// Treatment import forces the default material filter, so its caches start with Zirconia and
    /// require a filter.
    /// </summary>
    private class TreatmentImport : IImportSettings
    {
        public static string ImportId => "TreatmentImport";
        public static bool ForceUseDefaultMaterialFilter => true;
        public static bool IsAbutmentMaterialImport => false;
    }

    /// <summary>
    /// Abutment import neither forces nor requires a filter, so its caches start with no preferred
    /// filter.
    /// </summary>
    private class AbutmentImport : IImportSettings
    {
        public static string ImportId => "AbutmentImport";
        public static bool ForceUseDefaultMaterialFilter => false;
        public static bool IsAbutmentMaterialImport => true;
    }

    /// <summary>
    /// Tests compare view-model selections with these instances by reference, so they must stay the
    /// same objects. Zirconia matches names starting with Zr, Milled names ending in _M.
    /// </summary>
    private static readonly MaterialFilter Zirconia = new() { Keyword = "Zirconia", Regexp = "^Zr" };
    private static readonly MaterialFilter Milled = new() { Keyword = "Milled", Regexp = "_M$" };

    public PreferenceTests()
    {
        // xUnit creates a new instance for each test, so this runs before every test. The process
        // id keeps runs in different processes in separate folders.
        ApplicationPaths.CurrentImportSettingsPath = Path.Join(Path.GetTempPath(), $"SylaNex.Import.Common.Tests-{Environment.ProcessId}", "ImportSettings.xml");
    }

    public void Dispose()
    {
        // Removes the whole per-process folder with its contents; the check matters because most
        // tests never create it.
        var directory = Path.GetDirectoryName(ApplicationPaths.CurrentImportSettingsPath)!;
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, true);
        }
    }

    /// <summary>
    /// A new GUID as history id gives each call its own cache key, so caches built by earlier tests
    /// are never reused.
    /// </summary>
    private static WorkParamsInfo CreateWorkParams()
    {
        var definition = new MaterialFilterDefinition { MaterialFilterList = { Zirconia, Milled }, DefaultFilter = Zirconia };
        return new WorkParamsInfo(Guid.NewGuid().ToString(), "Lab") { MaterialFilterDefinition = definition };
    }

    [Fact]
    public void Manager_gives_one_cache_per_work_parameters_with_the_default_filter()
    {
        var workParams = CreateWorkParams();
        var manager = MaterialPreferenceCacheManager.For<TreatmentImport>.Instance;

        // The cache takes its id and description from the work parameters and, because
        // TreatmentImport forces the default filter, starts with Zirconia.
        var cache = manager.GetForWorkParamsInfo(workParams);

        Assert.Equal(workParams.HistoryId, cache.Id);
        Assert.Equal("Lab", cache.Description);
        Assert.Equal("Zirconia", cache.PreferredMaterialFilter);
        Assert.True(cache.IsMaterialFilterRequired);
        // Asking again for the same work parameters returns the very same cache object.
        Assert.Same(cache, manager.GetForWorkParamsInfo(workParams));

        // Caches are separate per settings type: the abutment manager gives its own cache with no
        // filter for the same work parameters.
        var abutmentCache = MaterialPreferenceCacheManager.For<AbutmentImport>.Instance.GetForWorkParamsInfo(workParams);
        Assert.NotSame(cache, abutmentCache);
        Assert.False(abutmentCache.IsMaterialFilterRequired);
        Assert.Null(abutmentCache.PreferredMaterialFilter);

        // A preference file named ImportId-MaterialPreferences.HistoryId.xml that holds no XML is
        // ignored. The manager still returns a cache seeded with the default filter instead of
        // throwing.
        var unreadable = CreateWorkParams();
        var directory = Directory.CreateDirectory(Path.GetDirectoryName(ApplicationPaths.CurrentImportSettingsPath)!);
        File.WriteAllText(Path.Join(directory.FullName, $"TreatmentImport-MaterialPreferences.{unreadable.HistoryId}.xml"), "not XML");
        Assert.Equal("Zirconia", manager.GetForWorkParamsInfo(unreadable).PreferredMaterialFilter);
    }

    [Fact]
    public void Cache_matches_imported_materials_without_regard_to_case()
    {
        var cache = new MaterialPreferenceCache { WorkParamsUri = CreateWorkParams().ToUriString() };
        // The two calls differ only in the case of the import id, so they hit one entry: the first
        // spelling "ab" stays as ImportId and the second call only changes the target to Zr_14.
        cache.AddOrUpdateMaterialPreference("ab", "AB", "Zirconia", "Zr_12", null, null, null);
        cache.AddOrUpdateMaterialPreference("AB", "AB", "Zirconia", "Zr_14", null, null, null);

        var preference = Assert.Single(cache.MaterialPreferenceList);
        Assert.Equal("ab", preference.ImportId);
        // Lookup ignores case as well; an unknown id gives null.
        Assert.Equal("Zr_14", cache.GetTargetMaterial("Ab"));
        Assert.Null(cache.GetTargetMaterial("cd"));
        Assert.True(cache.ContainsUserConfiguration);

        // Removal also matches the import id without regard to case, so a new object carrying only
        // "aB" removes the stored entry. ContainsUserConfiguration is true while either a mapping
        // or a preferred filter is set.
        cache.Remove(new MaterialPreference { ImportId = "aB" });
        Assert.Empty(cache.MaterialPreferenceList);
        Assert.False(cache.ContainsUserConfiguration);
        cache.PreferredMaterialFilter = "Milled";
        Assert.True(cache.ContainsUserConfiguration);
    }

    [Fact]
    public void Panel_shows_applies_cancels_and_clears_the_preferred_filter()
    {
        var workParams = CreateWorkParams();
        var manager = MaterialPreferenceCacheManager.For<TreatmentImport>.Instance;
        var viewModel = new TreatmentMaterialPreferenceCacheViewModel(manager.GetForWorkParamsInfo(workParams), workParams, manager);

        // The panel starts in read mode showing the cache's filter. Edit swaps
        // MaterialFilterDetails for a write view model preselected with the same Zirconia
        // instance.
        var read = Assert.IsType<MaterialFilterReadViewModel>(viewModel.MaterialFilterDetails);
        Assert.Equal("Zirconia", read.CurrentMaterialFilterKeyword);
        read.EditCommand.Execute(null);
        var write = Assert.IsType<MaterialFilterWriteViewModel>(viewModel.MaterialFilterDetails);
        Assert.Same(Zirconia, write.SelectedFilter);
        write.SelectedFilter = Milled;
        var changedProperties = new List<string?>();
        // Subscribing only now records just the notifications raised by Confirm. Afterwards the
        // cache holds Milled and the panel is back in read mode.
        viewModel.PropertyChanged += (_, e) => changedProperties.Add(e.PropertyName);
        write.ConfirmCommand.Execute(null);
        Assert.Contains(nameof(viewModel.PreferredMaterialFilter), changedProperties);
        Assert.Contains(nameof(viewModel.IsPreferredMaterialFilterSpecified), changedProperties);
        Assert.Equal("Milled", viewModel.Cache.PreferredMaterialFilter);
        Assert.Equal("Milled", Assert.IsType<MaterialFilterReadViewModel>(viewModel.MaterialFilterDetails).CurrentMaterialFilterKeyword);

        ((MaterialFilterReadViewModel)viewModel.MaterialFilterDetails).EditCommand.Execute(null);
        write = Assert.IsType<MaterialFilterWriteViewModel>(viewModel.MaterialFilterDetails);
        write.SelectedFilter = Zirconia;
        // Cancel drops the Zirconia selection and returns to read mode with Milled still stored.
        write.CancelCommand.Execute(null);
        Assert.Equal("Milled", Assert.IsType<MaterialFilterReadViewModel>(viewModel.MaterialFilterDetails).CurrentMaterialFilterKeyword);

        ((MaterialFilterReadViewModel)viewModel.MaterialFilterDetails).ClearCommand.Execute(null);
        // Clear removes the preferred filter, so both the panel and the read view report that none
        // is set.
        Assert.False(viewModel.IsPreferredMaterialFilterSpecified);
        Assert.False(Assert.IsType<MaterialFilterReadViewModel>(viewModel.MaterialFilterDetails).IsMaterialFilterSet);

        ((MaterialFilterReadViewModel)viewModel.MaterialFilterDetails).EditCommand.Execute(null);
        write = Assert.IsType<MaterialFilterWriteViewModel>(viewModel.MaterialFilterDetails);
        // With no filter stored, Confirm starts disabled. Selecting Milled raises
        // CanExecuteChanged exactly once and enables it.
        Assert.False(write.ConfirmCommand.CanExecute(null));
        var canExecuteChanges = 0;
        write.ConfirmCommand.CanExecuteChanged += (_, _) => canExecuteChanges++;
        write.SelectedFilter = Milled;
        Assert.Equal(1, canExecuteChanges);
        Assert.True(write.ConfirmCommand.CanExecute(null));
    }

    [Fact]
    public void Deleting_the_last_mapping_deletes_a_cache_only_without_a_filter()
    {
        var workParams = CreateWorkParams();
        var manager = MaterialPreferenceCacheManager.For<AbutmentImport>.Instance;
        var cache = manager.GetForWorkParamsInfo(workParams);
        // Both mappings use a null filter, so once they are gone the cache holds no user
        // configuration at all.
        cache.AddOrUpdateMaterialPreference("ab", "AB", null, "Zr_12", null, null, null);
        cache.AddOrUpdateMaterialPreference("cd", "CD", null, "Zr_14", null, null, null);
        var viewModel = new TreatmentMaterialPreferenceCacheViewModel(cache, workParams, manager);
        var deleteRequests = 0;
        viewModel.RequestDelete += _ => deleteRequests++;

        // Deleting a mapping while another remains raises no RequestDelete. Deleting the last one
        // raises it once, because no filter is set either.
        viewModel.DeleteMappingCommand.Execute(viewModel.MaterialPreferenceList[0]);
        Assert.Equal(0, deleteRequests);
        viewModel.DeleteMappingCommand.Execute(viewModel.MaterialPreferenceList[0]);
        Assert.Equal(1, deleteRequests);
        Assert.Empty(viewModel.MaterialPreferenceList);
    }

    [Fact]
    public void Mapping_editor_offers_the_materials_of_the_selected_filter()
    {
        var model = new MaterialPreference { ImportId = "ab", TargetName = "Zr_12", MaterialFilter = "Zirconia" };
        // With Zirconia selected, Zr_12_M is not offered even though it starts with Zr. Milled
        // offers the two names ending in _M, Zr_12_M and Em_M.
        var materials = new[] { "Zr_12_M", "Zr_14", "Zr_12", "Em_M" }.Select(n => new Material { ShortName = n }).ToList();
        var viewModel = new MaterialMappingEditViewModel(model, [Milled, Zirconia], materials, true);
        var closeRequests = 0;
        viewModel.CloseRequested += (_, _) => closeRequests++;

        Assert.Equal(["Zr_14", "Zr_12"], viewModel.ApplicableMaterials.Select(m => m.ShortName));
        // The model's target Zr_12 is preselected and Confirm starts disabled. Switching to Milled
        // selects the first applicable material, Zr_12_M, and enables Confirm.
        Assert.Equal("Zr_12", viewModel.SelectedMaterial.ShortName);
        Assert.False(viewModel.ConfirmCommand.CanExecute(null));

        viewModel.SelectedFilter = Milled;
        Assert.Equal(["Zr_12_M", "Em_M"], viewModel.ApplicableMaterials.Select(m => m.ShortName));
        Assert.Equal("Zr_12_M", viewModel.SelectedMaterial.ShortName);
        Assert.True(viewModel.ConfirmCommand.CanExecute(null));

        // After Confirm and then Close, IsConfirmed is set and CloseRequested has fired exactly
        // once in total.
        viewModel.ConfirmCommand.Execute(null);
        viewModel.CloseCommand.Execute(null);
        Assert.True(viewModel.IsConfirmed);
        Assert.Equal(1, closeRequests);
    }
}
