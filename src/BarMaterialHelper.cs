/*
 * Looks up the "BarDesignMode" work parameter and returns the short names of the bar materials
 * allowed for one design mode. It finds the dependent "MaterialBar" parameter that has values for
 * that mode, then takes the material value list keyed by the mode. If the parameter, the dependent
 * entry or the list is missing, it returns an empty list rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using SylaNex.Base.WorkParameters.DAO;
using SylaNex.Base.WorkParameters.Model.Treatment.Parameters;
using SylaNex.DentalObjects.Model.Treatment.Parameters.Dependent;

namespace SylaNex.Import.Common
{
    public class BarMaterialHelper
    {
        public static IReadOnlyCollection<string> GetBarMaterialShortNames(DAOFactory daoFactory, string barDesignMode)
        {
            var parameter = daoFactory.WorkParameterDAO.GetItem("BarDesignMode") as NumericParameterEnumerative;
            if (parameter is null)
            {
                return new List<string>();
            }

            // Only the first matching dependent parameter and its first value group for the mode
            // are used, so any later duplicates are ignored.
            var materialParameterValues = parameter.DependentParameters
                .FirstOrDefault(
                    dp => dp.ShortName == "MaterialBar" && dp.DependentValues.Any(dtpvg => dtpvg.ValueReference == barDesignMode));
            
            if (materialParameterValues is null)
            {
                return new List<string>();
            }
            
            IList<DependentParamTextValue> materials = materialParameterValues.DependentValues
                .Where(dv => dv.ValueReference == barDesignMode)
                .Select(dv => dv.ValueList)
                .FirstOrDefault();

            if (materials is null)
            {
                return new List<string>();
            }
            
            return materials.Select(ma => ma.ShortName).ToList();
        }
    }
}
