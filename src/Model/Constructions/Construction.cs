using SylaNex.Base.WorkParameters.Model;
using SylaNex.Base.WorkParameters.Model.Materials;

namespace SylaNex.Import.Common.Model.Constructions;

/// <summary>
/// A single construction or a group of constructions.
/// </summary>
public abstract class Construction
{
    /// <summary>
    /// Gets whether this is a single construction.
    /// </summary>
    public abstract bool IsAtomic { get; }

    /// <summary>
    /// Gets the underlying constructions, if this is a group (see <seealso cref="IsAtomic"/>).
    /// Is empty if this is a single.
    /// </summary>
    public abstract IReadOnlyCollection<Construction> AtomicItems { get; }

    /// <summary>
    /// Gets the name of this construction or construction group.
    /// </summary>
    public abstract string Name { get; }

    /// <summary>
    /// Gets the available materials suitable for this construction. May not be set.
    /// </summary>
    public virtual IReadOnlyCollection<WorkDefinition> AvailableMaterials { get; set; }

    /// <summary>
    /// Gets whether no suitable material was found initially in the WPC, so that all materials are provided instead.
    /// </summary>
    public bool NoSuitableMaterialFoundProvidedFullListInstead { get; init; } = false;
}
