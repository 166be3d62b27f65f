/*
 * Completes an imported treatment by stamping it with the current time, then appending a valued
 * entry for each text parameter and custom info field whose short name it lacks. The public method
 * runs the two private steps in that order. A null treatment or null input sequence makes a step
 * return without changes.
 */
using System;
using System.Collections.Generic;
using SylaNex.Base.WorkParameters.Model.Treatment;
using SylaNex.DataAccess.Model.Treatment;
using SylaNex.DataAccess.Model.Treatment.TreatmentParameters;

namespace SylaNex.Import.Common
{
    public class TextualTreatmentParameterHelper
    {
        public static void CompleteImportedTreatmentData(Treatment treatment, IEnumerable<TextualTreatmentParameter> treatmentParameters, IEnumerable<JobCustomInfoField> customInfoFields)
        {
            if (treatment is null)
            {
                return;
            }
            // Overwrites any date already on the treatment with the local clock time.
            treatment.Date = DateTime.Now;
            ImportTreatmentParameters(treatment, treatmentParameters);
            ImportCustomInfoFields(treatment, customInfoFields);
        }

        private static void ImportTreatmentParameters(Treatment treatment, IEnumerable<TextualTreatmentParameter> treatmentParameters)
        {
            if (treatment is null || treatmentParameters is null)
            {
                return;
            }
            foreach (var param in treatmentParameters)
            {
                // Parameters with an empty value list are skipped and never added.
                if (param.ParameterValueList.Count > 0)
                {
                    // A null default is replaced by the NO_DEFAULT_VALUE constant, so the added
                    // entry never holds a null value.
                    var defValue
                        = param.DefaultValue is null ? TextualTreatmentParameter.NO_DEFAULT_VALUE : param.DefaultValue;
                    // Parameters whose short name the treatment already reports are left as they
                    // are.
                    if (!treatment.ContainsTreatmentParam(param.ShortName))
                    {
                        treatment.TreatmentParameterList.Add(new ValuedTextualTreatmentParameter()
                        {
                            Parameter = param,
                            Value = defValue
                        });
                    }
                }
            }
        }
        private static void ImportCustomInfoFields(Treatment treatment, IEnumerable<JobCustomInfoField> customInfoFields)
        {
            if (treatment is null || customInfoFields is null)
            {
                return;
            }
            foreach (var field in customInfoFields)
            {
                if (!treatment.ContainsCustomInfoField(field.ShortName))
                {
                    // The new entry sets only the field and gives it no value.
                    treatment.CustomInfoFieldList.Add(new ValuedJobCustomInfoField() { Field = field });
                }
            }
        }

    }
}
