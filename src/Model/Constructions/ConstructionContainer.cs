using DentalConfig;

using SylaNex.Base.WorkParameters.Model.Materials;

using SylaNex.DentalObjects.Utils;

namespace SylaNex.Import.Common.Model.Constructions;

/// <summary>
/// A container that holds several <see cref="ToothConstruction"/>s and <see cref="BridgeConstruction"/>s, possibly much more than the original
/// count of <see cref="ToothConstruction"/>s and <see cref="BridgeConstruction"/>s.
/// </summary>
/// <remarks>
/// For example, when a bridge is found in a CSD / DentalInspect file and a bridge cannot be found in the provided WPC using <see
/// cref="DentalObjectsUtils.TryFindBridgeByTooth(ImportSource, Model.TreatmentInfo, int, out Base.WorkParameters.Model.BridgeCompound?)"/>, the
/// single teeth are added to this container instead of the actual bridge object.
/// </remarks>
public class ConstructionContainer
{
    /// <summary>
    /// Teeth with the same ITooth.BridgeId are collected into one BridgeConstruction.
    /// </summary>
    private readonly Dictionary<int, BridgeConstruction> _bridges = [];
    private readonly List<Construction> _constructions = [];
    /// <summary>
    /// Source materials are grouped by Name, compared without regard to case.
    /// </summary>
    private readonly Dictionary<IMaterial, ConstructionGroup> _groups = new(EqualityComparer<IMaterial>.Create((m1, m2) => string.Equals(m1.Name, m2.Name, StringComparison.InvariantCultureIgnoreCase),
        m => StringComparer.InvariantCultureIgnoreCase.GetHashCode(m.Name)));

    /// <summary>
    /// Gets or sets whether to suggest persisting the selected material mappings for later imports if <see 
    /// cref="MaterialSelectionControl.IsPersistingMaterialMappingsSelectable"/> is <c>true</c>.
    /// </summary>
    /// <remarks>
    /// Setting is necessary because some imports use implicit conventions (such as the abutment filter in exocad, Straumann/Medentika, or
    /// 3Shape/Medentika). Do not suggest persisting them, because they break the convention and require manual selection of
    /// materials for each project.
    /// </remarks>
    public bool SuggestToSaveMaterialPreference { get; set; } = true;

    /// <summary>
    /// Gets whether a material selection is required at all. Returns <c>false</c> if all <see cref="Constructions"/> have no materials
    /// set, or if there is a single <see cref="ConstructionGroup"/> with a single <see cref="Construction"/> that has a single choice
    /// of materials.
    /// </summary>
    public bool MaterialSelectionRequired => _constructions.Any(c => c.AvailableMaterials is not null && c.AvailableMaterials.Count != 1);

    /// <summary>
    /// Gets all <see cref="Construction"/> objects added to this container.
    /// </summary>
    public IReadOnlyCollection<Construction> Constructions => _constructions;

    /// <summary>
    /// Gets all constructions grouped by the source material in the source CSD / DI file.
    /// </summary>
    public IReadOnlyCollection<ConstructionGroup> ConstructionsGroupedBySourceMaterial => _groups.Values;

    /// <summary>
    /// Gets the original <see cref="IMaterial"/> for a given <see cref="ConstructionGroup"/> (see <see cref="ConstructionsGroupedBySourceMaterial"/>).
    /// </summary>
    public IMaterial? GetMaterialForConstructionGroup(ConstructionGroup cg)
    {
        // The search is by reference, so it returns null for a group that did not come from this
        // container.
        foreach (var kvp in _groups)
        {
            if (ReferenceEquals(kvp.Value, cg))
            {
                return kvp.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds a new <see cref="Construction"/> (either a single <see cref="ToothConstruction"/> or a <see cref="BridgeConstruction"/>) 
    /// taken from the source CSD / DI file into this container.
    /// </summary>
    /// <remarks>
    /// If the <paramref name="construction"/> is a <see cref="BridgeConstruction"/>, but the bridge is not part of the currently loaded 
    /// WPC at <see cref="ImportSource.CefWPC"/> and an import of separate teeth is chosen instead (see <see cref="ConstructionView"/>),
    /// can subsequently be added using <see 
    /// cref="AddConstruction(IMaterial, ITooth, string, IReadOnlyCollection{WorkDefinition}, bool)"/>.
    /// </remarks>
    /// <param name="material">The material as defined in the source CSD / DI file.</param>
    /// <param name="construction">The <see cref="Construction"/> (<see cref="ToothConstruction"/> or <see cref="BridgeConstruction"/>) to 
    /// add to this container.</param>
    public void AddConstruction(IMaterial material, Construction construction)
    {
        if (!_groups.TryGetValue(material, out var cg))
        {
            // The first construction added with a material sets the group's
            // NoSuitableMaterialFoundProvidedFullListInstead flag; later ones do not change it.
            cg = new()
            {
                NoSuitableMaterialFoundProvidedFullListInstead = construction.NoSuitableMaterialFoundProvidedFullListInstead
            };
            _groups.Add(material, cg);
        }
        cg.Add(construction);

        // Every construction is kept both in its material group and in the flat list.
        _constructions.Add(construction);
    }

    /// <summary>
    /// Adds a single tooth to this container. If the <paramref name="tooth"/> is bridge abutment, the tooth is automatically added to the
    /// corresponding existing <see cref="BridgeConstruction"/> or creates a new one.
    /// </summary>
    /// <remarks>
    /// For instance, when a bridge piece occurs in a source CSD / DI file, but the bridge is not part of the currently loaded WPC at 
    /// the correct depth (if the bridge exists at a higher or child level, for example) at <see cref="ImportSource.CefWPC"/> and an 
    /// import of separate teeth is chosen instead (see <see cref="ConstructionView"/>).
    /// </remarks>
    /// <param name="material">The source material as defined in the CSD / DI file.</param>
    /// <param name="tooth">The tooth data resulting from the CSD / DI file and the mapping in the WPC. See 
    /// <see cref="DentalObjectsUtils.TryFindToothByFdiNumber(WorkParamsInfo, int, out ToothCompound?)"/> and
    /// <see cref="DentalObjectsUtils.TryFindToothByAdaNumber(WorkParamsInfo, int, out ToothCompound?)"/>.</param>
    /// <param name="workType">The work type of this tooth as defined in the currently loaded WPC.</param>
    /// <param name="materials">The available materials usable for this tooth, or <c>null</c>.</param>
    /// <param name="noSuitableMaterialFoundProvidedFullListInstead">Whether no suitable material was found initially in the WPC, so that all materials are provided instead.</param>
    public void AddConstruction(IMaterial material, ITooth tooth, string workType, IReadOnlyCollection<WorkDefinition>? materials, bool noSuitableMaterialFoundProvidedFullListInstead)
    {
        // The ToothConstruction constructor throws if workType is null or empty, before anything
        // is added.
        var newTooth = new ToothConstruction(tooth.AdaId, workType)
        {
            AvailableMaterials = materials,
            NoSuitableMaterialFoundProvidedFullListInstead = noSuitableMaterialFoundProvidedFullListInstead
        };

        if (!_groups.TryGetValue(material, out var cg))
        {
            cg = new()
            {
                NoSuitableMaterialFoundProvidedFullListInstead = noSuitableMaterialFoundProvidedFullListInstead
            };
            _groups.Add(material, cg);
        }
        // A BridgeId above 0 marks a bridge member; 0 or less adds the tooth as a single
        // construction.
        if (tooth.BridgeId > 0)
        {
            if (!_bridges.TryGetValue(tooth.BridgeId, out var bridge))
            {
                // A new bridge takes the material list of its first tooth, or an empty list for
                // null. It is added once to the flat list and to that tooth's material group.
                bridge = new()
                {
                    AvailableMaterials = materials ?? [],
                    NoSuitableMaterialFoundProvidedFullListInstead = noSuitableMaterialFoundProvidedFullListInstead
                };
                _bridges.Add(tooth.BridgeId, bridge);

                _constructions.Add(bridge);
                cg.Add(bridge);
            }
            bridge.AddTooth(newTooth);
            // The group is still empty only when an existing bridge gets a tooth whose material
            // had no constructions yet. That new group is dropped, so the bridge stays under its
            // first tooth's material and gains this tooth's materials. If the material's group
            // already holds other constructions, the bridge's materials are not extended.
            if (cg.AtomicItems is not null
                && !cg.AtomicItems.Any()) // the group is still empty, remove it
            {
                _groups.Remove(material);
                // Union keeps the existing order and adds only the entries that are not already
                // present.
                bridge.AvailableMaterials = bridge.AvailableMaterials.Union(materials ?? []).ToList(); // commit the additional materials now
            }
        }
        else
        {
            _constructions.Add(newTooth);
            cg.Add(newTooth);
        }
    }
}
