using DentalConfig;
using SylaNex.Base.WorkParameters.Model;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.Import.Common.Model;
using SylaNex.Import.Common.Model.Constructions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SylaNex.Import.Common.Tests;

public class ConstructionTests
{
    private record SourceMaterial(string Name, string DisplayName) : IMaterial;

    private record Tooth(int AdaId, int BridgeId) : ITooth;

    private static readonly Material Zirconia = new() { ShortName = "Zr" };
    private static readonly Material Emax = new() { ShortName = "Em" };
    private static readonly Material Gold = new() { ShortName = "Au" };
    private static readonly WorkType Crown = new("Crown", Zirconia, Emax);
    private static readonly WorkType Inlay = new("Inlay", Zirconia, Gold);

    [Fact]
    public void Container_groups_teeth_and_bridges_by_source_material()
    {
        var container = new ConstructionContainer();
        container.AddConstruction(new SourceMaterial("ZR", "Zirconia"), new Tooth(8, 0), "Crown", Crown.UsedMaterials, false);
        container.AddConstruction(new SourceMaterial("zr", "Zirconia"), new Tooth(9, 0), "Inlay", Inlay.UsedMaterials, false);
        foreach (var adaId in new[] { 4, 3, 5 })
        {
            container.AddConstruction(new SourceMaterial("EM", "e.max"), new Tooth(adaId, 1), "Crown", Crown.UsedMaterials, false);
        }

        Assert.Equal(2, container.ConstructionsGroupedBySourceMaterial.Count);
        var zirconiaGroup = container.ConstructionsGroupedBySourceMaterial.First();
        Assert.Equal("ZR", container.GetMaterialForConstructionGroup(zirconiaGroup)!.Name);
        Assert.Equal(["Zr", "Em", "Au"], zirconiaGroup.AvailableMaterials.Select(d => d.Material.ShortName));
        Assert.Equal("11 | 21", zirconiaGroup.Name);

        Assert.Equal(3, container.Constructions.Count);
        var bridge = Assert.IsType<BridgeConstruction>(container.Constructions.Last());
        Assert.Equal(3, bridge.TeethInBridge.Count);
        Assert.Equal("16-14", bridge.Name);
        Config.ApplicationSettings.DentalNotation = DentalNotation.ADA;
        try
        {
            Assert.Equal("3-5", bridge.Name);
        }
        finally
        {
            Config.ApplicationSettings.DentalNotation = DentalNotation.FDI;
        }
        Assert.True(container.MaterialSelectionRequired);

        var acrossTheMidline = new BridgeConstruction();
        foreach (var adaId in new[] { 9, 8, 7 })
        {
            acrossTheMidline.AddTooth(new ToothConstruction(adaId, "Crown"));
        }
        Assert.Equal("12-21", acrossTheMidline.Name);
    }

    [Fact]
    public void Bridge_tooth_of_a_new_source_material_joins_the_bridge_and_brings_its_materials()
    {
        var container = new ConstructionContainer();
        container.AddConstruction(new SourceMaterial("EM", null), new Tooth(3, 7), "Crown", Crown.UsedMaterials, false);
        container.AddConstruction(new SourceMaterial("AU", null), new Tooth(4, 7), "Crown", [Crown.UsedMaterials[1], Inlay.UsedMaterials[1]], false);

        var group = Assert.Single(container.ConstructionsGroupedBySourceMaterial);
        Assert.Equal("EM", container.GetMaterialForConstructionGroup(group)!.Name);
        var bridge = Assert.IsType<BridgeConstruction>(Assert.Single(container.Constructions));
        Assert.Equal([.. Crown.UsedMaterials, Inlay.UsedMaterials[1]], bridge.AvailableMaterials);
    }

    [Fact]
    public void Material_selection_is_not_required_for_single_or_missing_material_lists()
    {
        var container = new ConstructionContainer();
        container.AddConstruction(new SourceMaterial("ZR", null), new Tooth(8, 0), "Crown", [Crown.UsedMaterials[0]], false);
        container.AddConstruction(new SourceMaterial("ZR", null), new Tooth(9, 0), "Crown", null, true);

        Assert.False(container.MaterialSelectionRequired);
        Assert.Throws<ArgumentException>(() => container.AddConstruction(new SourceMaterial("ZR", null), new Tooth(10, 0), "", null, false));
    }

    [Fact]
    public void Suffix_names_the_teeth_that_a_material_fits()
    {
        var teeth = new[]
        {
            new ToothConstruction(8, "Crown") { AvailableMaterials = Crown.UsedMaterials },
            new ToothConstruction(7, "Crown") { AvailableMaterials = Crown.UsedMaterials },
            new ToothConstruction(9, "Inlay") { AvailableMaterials = Inlay.UsedMaterials },
        };
        var emax = Crown.GetWorkDefinition("Em");

        Assert.Equal("(11, 12: Crown)", ToothConstruction.GetApplicableTeethSuffix(teeth, emax));
        Assert.Equal("", ToothConstruction.GetApplicableTeethSuffix(teeth, Crown.GetWorkDefinition("Zr")));
        Assert.Equal("", ToothConstruction.GetApplicableTeethSuffix(teeth, null));
        Assert.True(new ToothConstruction(8, "Crown").IsMaterialAvailable(emax));
        Assert.False(new ToothConstruction(8, "Crown") { AvailableMaterials = [] }.IsMaterialAvailable(emax));
    }
}
