/*
 * Supplies the candidate materials for editing treatment mappings. They come from the material
 * store of the related work parameters, minus the names in the exclusion set.
 */
using System.Collections.Generic;
using System.Linq;
using SylaNex.Base.WorkParameters.DAO;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.Import.Common.Model.Preferences;

namespace SylaNex.Import.Common.ViewModels;

public class TreatmentMaterialPreferenceCacheViewModel(MaterialPreferenceCache cache, WorkParamsInfo relatedWorkParamsInfo,
    IMaterialPreferenceCacheManager cacheManager)
    : MaterialPreferenceCacheViewModelBase(cache, relatedWorkParamsInfo, cacheManager)
{
    /// <summary>
    ///     Collection of materials that are not suitable as treatment materials.
    /// </summary>
    private readonly HashSet<string> _excludedMaterials = new (System.StringComparer.OrdinalIgnoreCase) { "None", "Healthy" };
    protected override IReadOnlyCollection<Base.WorkParameters.Model.Materials.Material> LoadMaterials()
    {
        // Exclusion ignores case, so "none" or "HEALTHY" are dropped as well, and each call builds
        // a new list.
        return DAOFactory.CreateFromWorkParams(RelatedWorkParamsInfo).MaterialDAO
            .GetItems().Where(x => !_excludedMaterials.Contains(x.ShortName)).ToList();
    }
}
