using DentalConfig;

using SylaNex.Base.WorkParameters.Model;
using SylaNex.Base.WorkParameters.Model.Materials;

namespace SylaNex.Import.Common.Model.Constructions;

/// <summary>
/// A single tooth construction (<see cref="Construction.IsAtomic"/>).
/// </summary>
public class ToothConstruction : Construction
{
    /// <summary>
    /// Instantiates a new <see cref="ToothConstruction"/> with given AdaId and WorkType, and obtains the other properties either from
    /// the WPC (FDI, UNS, etc.; see <see cref="DentalObjectsUtils.TryFindToothByAdaNumber(WorkParamsInfo, int, out ToothCompound?)"/>), or
    /// best-effort values (i.e. the FDI number).
    /// </summary>
    /// <param name="adaId">The tooth number in ADA dental notation.</param>
    /// <param name="workType">The work type of the current tooth in the WPC.</param>
    /// <exception cref="ArgumentException"></exception>
    public ToothConstruction(int adaId, string workType)
    {
        // Throws for a null or empty work type.
        ArgumentException.ThrowIfNullOrEmpty(workType, nameof(workType));

        AdaId = adaId;
        WorkType = workType;
        try
        {
            // A conversion result of 0, or any exception, falls back to the ADA number, so FdiId
            // is 0 only when adaId is 0.
            var fdiConversion = I18nProvider.GetToothNumberFDI(adaId);
            FdiId = fdiConversion == 0
                ? adaId
                : fdiConversion;
        }
        catch
        {
            FdiId = adaId;
        }
    }

    /// <summary>
    /// Gets the work type of the selected tooth. Must be present in the target WPC workparams file.
    /// </summary>
    public string WorkType { get; }

    /// <summary>
    /// Gets the tooth number according to the ADA nomenclature.
    /// </summary>
    public int AdaId { get; }

    /// <summary>
    /// Gets the tooth number according to the FDI nomenclature.
    /// </summary>
    public int FdiId { get; }

    /// <inheritdoc cref="Construction.Name"/>
    public override string Name => I18nProvider.GetToothNumberForDisplay(FdiId);

    /// <inheritdoc cref="Construction.IsAtomic"/>
    public override bool IsAtomic => true;

    /// <inheritdoc cref="Construction.AtomicItems"/>
    public override IReadOnlyCollection<Construction> AtomicItems => [this];

    /// <summary>
    /// Gets or sets additional custom information that should be available from the <see cref="MaterialSelectionControl"/>.
    /// </summary>
    public object? Tag { get; set; }

    /// <summary>
    /// Checks whether the <paramref name="selectedMaterial"/> is an applicable material given the <see
    /// cref="Construction.AvailableMaterials"/> set in the current object.
    /// </summary>
    /// <param name="selectedMaterial">A <see cref="WorkDefinition"/> that was selected by the user, and should be applied to the
    /// constructions in the target CSD / DI file.</param>
    /// <returns></returns>
    public bool IsMaterialAvailable(WorkDefinition? selectedMaterial)
    {
        // A missing selection or a missing material list counts as applicable.
        if (selectedMaterial is null || AvailableMaterials is null)
        {
            return true;
        }

        // Only the work type of the first available material is checked. An empty list, or a first
        // entry without a work type, gives false.
        var workType = AvailableMaterials.FirstOrDefault()?.WorkType;
        if (workType is null)
        {
            return false;
        }

        // Matches either by the work type's used materials or by the selected material's short
        // name.
        return workType.UsedMaterials.Contains(selectedMaterial)
            || workType.GetWorkDefinition(selectedMaterial.Material.ShortName) is not null;
    }

    /// <summary>
    /// Given a set of <see cref="ToothConstruction"/>s, returns a text suffix identifying the teeth to which the <paramref
    /// name="material"/> is applicable.
    /// </summary>
    /// <remarks>
    /// Used to display additional information in <see cref="MaterialSelectionControl"/>, such as "(11, 12, 21, 22: Passdorn)".
    /// </remarks>
    public static string GetApplicableTeethSuffix(IEnumerable<ToothConstruction> teeth, WorkDefinition? material)
    {
        // The teeth are materialised once because they are enumerated twice below.
        var ts = teeth.ToList();
        var tsWithMaterial = ts
            .Where(t => t.IsMaterialAvailable(material))
            .ToList();

        // The suffix is empty without a material, or when the material fits every tooth. For
        // example, if it fits 11 and 12 of one work type but not 21, the result is "(11, 12:
        // <translated work type>)", with groups separated by "; ". If it fits no tooth, the result
        // is "()".
        return material is not null && tsWithMaterial.Count != ts.Count
            ? $"({string.Join("; ", tsWithMaterial.GroupBy(t => t.WorkType).Select(g => $"{string.Join(", ", g.Select(t => t.Name))}: {Base.WorkParameters.Model.WorkType.Translate(g.Key)}"))})"
            : string.Empty;
    }
}
