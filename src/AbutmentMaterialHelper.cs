/*
 * Builds the list of materials offered for a custom abutment from the work parameters. The allowed
 * short names come from the "MaterialAbutment" parameter that depends on "ImplantType", taken from
 * its value list for "CustomAbutment". Each name is then looked up in the material store. Names
 * not found there still appear in the result as a new Material, with a translated display name and
 * an icon picked by SelectFirstIconOrFallback. A missing or empty configuration throws instead of
 * returning an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaNex.Base.WorkParameters.DAO;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.Base.WorkParameters.Model.Treatment.Parameters;
using DentalConfig;
using SylaNex.DataAccess.Model;

namespace SylaNex.Import.Common
{
    public class AbutmentMaterialHelper
    {
        public static IReadOnlyCollection<Material> GetAbutmentMaterialsFromWorkParamsInfo(WorkParamsInfo workParamsInfo)
        {
            // Builds the factory from the work parameters and hands off to the overload below,
            // which needs both the factory and the work parameters for icon lookup.
            var daoFactory = DAOFactory.CreateFromWorkParams(workParamsInfo);
            return GetAbutmentMaterialsFromWorkParamsInfo(daoFactory, workParamsInfo);
        }

        public static IReadOnlyCollection<string> GetAbutmentMaterialShortNames(DAOFactory daoFactory)
        {
            // If ImplantType is missing or is not a TextualParameter, implant-based restorations
            // are unsupported, so this throws with a translated message.
            if (!(daoFactory.WorkParameterDAO.GetItem("ImplantType") is TextualParameter implantTypeParam))
                throw new Exception(ConfigBase.Translation["ScanImportCommon.RestorationTypeImplantBasedNotSupported"]);

            var materialAbutmentParam = implantTypeParam.FindDependentParamById("MaterialAbutment");
            // Only the first dependent value referencing "CustomAbutment" counts. If
            // MaterialAbutment is absent, the ?. yields null, which the check below turns into an
            // exception.
            var materialAbutmentValues = materialAbutmentParam?.DependentValues.Where(dv => dv.ValueReference == "CustomAbutment").Select(a => a.ValueList).FirstOrDefault();
            if (materialAbutmentValues == null || materialAbutmentValues.Count == 0)
                throw new Exception(ConfigBase.Translation["ScanImportCommon.AbutmentMaterialsNotSupported"]);

            return materialAbutmentValues.Select(ma => ma.ShortName).ToList();
        }

        public static IReadOnlyCollection<Material> GetAbutmentMaterialsFromWorkParamsInfo(DAOFactory daoFactory, WorkParamsInfo workParamsInfo)
        {
            var materialShortNameList = GetAbutmentMaterialShortNames(daoFactory);
            var resultList = new List<Material>();
            foreach (var materialShortName in materialShortNameList)
            {
                var material = daoFactory.MaterialDAO.GetItem(materialShortName);

                // Unknown short names are kept, not dropped, so the result has one entry per short
                // name in the same order.
                if (material == null)
                {
                    // The material's own short name is tried as an icon first, then
                    // "Default.Material".
                    var (imageName, materialImage) = SelectFirstIconOrFallback(
                        workParamsInfo,
                        materialShortName,
                        "Default.Material");

                    material = new Material
                    {
                        ShortName = materialShortName,
                        DisplayName = ConfigBase.Translation.GetBestTranslationOrLast(
                            $"{materialShortName}.MaterialDescription",
                            materialShortName),
                        BitmapImage = materialImage?.GetDecodedBase64ContentAsBitmapImage()
                                    ?? MaterialImage.NoImage,
                        ImageName = imageName,
                        MaterialImage = materialImage
                    };
                }

                resultList.Add(material);
            }
            return resultList;
        }
        private static (string imageName, MaterialImage materialImage)
            SelectFirstIconOrFallback(WorkParamsInfo workParamsInfo, params string[] options)
        {
            // First: find which option actually has an icon.
            string imageName = null;
            foreach (var option in options)
            {
                // The first option with an icon wins. For example, if only "Default.Material" has
                // one, imageName becomes "Default.Material".
                if (ConfigBase.Icon.ContainsIconForIndex(option))
                {
                    imageName = option;
                    break;
                }
            }

            // If we found a valid icon, fetch its XML image data.
            if (imageName != null)
            {
                var imageDao = new MaterialImageDAOXML { WorkParamsData = workParamsInfo };
                var image = imageDao.GetItem(imageName);

                // An icon with no matching XML image falls through to the default tuple rather
                // than returning a null image.
                if (image != null)
                    return (imageName, image);
            }

            // Fallback: no image name, default image.
            return (null, new MaterialImage("DEFAULT", MaterialImage.NoImage));
        }
    }
}
