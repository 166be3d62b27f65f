using DentalConfig;

namespace SylaNex.Import.Common.Model.Constructions;

/// <summary>
/// A group of <see cref="Construction"/> objects.
/// </summary>
public class ConstructionGroup : Construction
{
    private readonly List<Construction> _constructions = [];

    /// <summary>
    /// Adds a new <see cref="Construction"/> to this group.
    /// </summary>
    public void Add(Construction construction)
    {
        ArgumentNullException.ThrowIfNull(construction, nameof(construction));
        _constructions.Add(construction);
    }

    /// <inheritdoc cref="Construction.AvailableMaterials"/>
    /// <remarks>
    /// Get will return all materials in every item by default; for setting materials, access the appropriate atomic <see
    /// cref="Construction"/> items.
    /// </remarks>
    /// <exception cref="NotSupportedException"></exception>
    public override IReadOnlyCollection<Base.WorkParameters.Model.Materials.WorkDefinition> AvailableMaterials
    {
        get
        {
            // Merges the lists of all members, with null lists counted as empty. The result is
            // rebuilt on every get.
            return _constructions
                .SelectMany(c => c.AvailableMaterials ?? [])
                .DistinctBy(x =>
                {
                    // Entries with a non-blank ShortName are deduplicated by it, so the first one
                    // wins. Entries without one are deduplicated by the WorkDefinition itself.
                    if (!string.IsNullOrWhiteSpace(x.Material?.ShortName))
                    {
                        return (object)x.Material.ShortName;
                    }
                    else
                    {
                        return x;
                    }
                })
                .ToList(); // ShortName is not unique, though, but the approach may do for now
        }
        set
        {
            // This always throws; materials are set on the atomic items instead.
            throw new NotSupportedException();
        }
    }

    /// <inheritdoc cref="Construction.Name"/>
    public override string Name => string.Join(" | ", _constructions.Select(x => x.Name));

    /// <inheritdoc cref="Construction.IsAtomic"/>
    public override bool IsAtomic => false;

    /// <inheritdoc cref="Construction.AtomicItems"/>
    public override IReadOnlyCollection<Construction> AtomicItems => _constructions;

    /// <summary>
    /// Gets whether the container contains a single atomic item.
    /// </summary>
    public bool ContainsSingleAtomicItemOnly => AtomicItems is not null && AtomicItems.Count == 1 && AtomicItems.First().IsAtomic;
}
