/*
 * Supplies the abutment-specific material list to the shared material preference cache view model
 * by overriding LoadMaterials. The cache, work-parameter info and cache manager go unchanged to
 * the base class.
 */
using System.Collections.Generic;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.Import.Common.Model.Preferences;
using SylaNex.Import.Common.ViewModels;

namespace SylaNex.Import.Common.ViewModels
{
    public class AbutmentMaterialPreferenceCacheViewModel : MaterialPreferenceCacheViewModelBase
    {
        public AbutmentMaterialPreferenceCacheViewModel(
            MaterialPreferenceCache cache,
            WorkParamsInfo relatedWorkParamsInfo,
            IMaterialPreferenceCacheManager cacheManager)
            : base(cache, relatedWorkParamsInfo, cacheManager)
        {
        }

        /// <summary>
        /// Materials come from the work-parameter info held by the base class, filtered through the
        /// abutment helper.
        /// </summary>
        protected override IReadOnlyCollection<Material> LoadMaterials()
        {
            return AbutmentMaterialHelper.GetAbutmentMaterialsFromWorkParamsInfo(RelatedWorkParamsInfo);
        }
    }
}
