using DentalConfig;

using SylaNex.DentalObjects.Utils;

namespace SylaNex.Import.Common.Model.Constructions;

/// <summary>
/// A <see cref="Construction"/> composed of multiple <see cref="ToothConstruction"/> objects.
/// </summary>
public class BridgeConstruction : Construction
{
    private readonly List<ToothConstruction> _teeth = [];

    /// <summary>
    /// Gets the set of <see cref="ToothConstruction"/> objects compring this bridge.
    /// </summary>
    public IReadOnlyCollection<ToothConstruction> TeethInBridge => _teeth;

    /// <summary>
    /// Adds a new <see cref="ToothConstruction"/> to this bridge.
    /// </summary>
    /// <param name="tc">The new tooth construction to add to this bridge.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public void AddTooth(ToothConstruction tc)
    {
        ArgumentNullException.ThrowIfNull(tc, nameof(tc));
        _teeth.Add(tc);
    }

    /// <inheritdoc cref="Construction.Name"/>
    public override string Name
    {
        get
        {
            // ADA numbers compare numerically. For FDI, each tooth's extended number is negated
            // when its quadrant (FdiId / 10) is odd, so the teeth follow the arch as ADA numbers
            // do, also across the midline. For example, 12, 11 and 21 give -12, -11 and 21.
            static int FdiArchOrder(ToothConstruction t) => ((t.FdiId / 10) % 2 == 0 ? 1 : -1) * exoScanManager.ToothServices.TOOTH_NUMBER_TO_EXTENDED(t.FdiId);
            var comparer = Comparer<ToothConstruction>.Create(Config.ApplicationSettings.DentalNotation == DentalNotation.ADA
                ? (t1, t2) => t1.AdaId.CompareTo(t2.AdaId)
                : (t1, t2) => FdiArchOrder(t1).CompareTo(FdiArchOrder(t2)));
            // The bridge needs at least one tooth. With none, Min returns null and reading FdiId
            // throws.
            return $"{I18nProvider.GetToothNumberForDisplay(_teeth.Min(comparer)!.FdiId)}-{I18nProvider.GetToothNumberForDisplay(_teeth.Max(comparer)!.FdiId)}";
        }
    }

    /// <inheritdoc cref="Construction.IsAtomic"/>
    public override bool IsAtomic => false;

    /// <inheritdoc cref="Construction.AtomicItems"/>
    public override IReadOnlyCollection<Construction> AtomicItems => _teeth;
}
