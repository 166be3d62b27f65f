// What an import application does before it opens the material dialog: it groups the scan's teeth by their source
// material and gets the material preferences of the loaded work-parameters configuration.
using SylaNex.Base.WorkParameters.Model;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects;
using SylaNex.Import.Common;
using SylaNex.Import.Common.Model;
using SylaNex.Import.Common.Model.Constructions;
using SylaNex.Import.Common.Model.Preferences;

var zirconia = new MaterialFilter { Keyword = "Zirconia", Regexp = "^Zr" };
var workParams = new WorkParamsInfo("example-1", "Example lab")
{
    MaterialFilterDefinition = new MaterialFilterDefinition { MaterialFilterList = { zirconia }, DefaultFilter = zirconia }
};
workParams.Materials.AddRange(new[] { "Zr_12", "Zr_14", "Em_1", "Au_2" }.Select(n => new Material { ShortName = n }));
var crown = new WorkType("Crown", workParams.Materials[0], workParams.Materials[1], workParams.Materials[2]);
var inlay = new WorkType("Inlay", workParams.Materials[2], workParams.Materials[3]);

var container = new ConstructionContainer();
container.AddConstruction(new ScanMaterial("ZR", "Zirconia"), new ScanTooth(8, 0), "Crown", crown.UsedMaterials, false);
container.AddConstruction(new ScanMaterial("EM", "Lithium disilicate"), new ScanTooth(14, 0), "Inlay", inlay.UsedMaterials, false);
foreach (var adaId in new[] { 3, 4, 5 })
{
    container.AddConstruction(new ScanMaterial("ZR", "Zirconia"), new ScanTooth(adaId, 1), "Crown", crown.UsedMaterials, false);
}

foreach (var group in container.ConstructionsGroupedBySourceMaterial)
{
    Console.WriteLine($"{group.Name}: source material {container.GetMaterialForConstructionGroup(group)!.DisplayName}, {group.AvailableMaterials.Count} materials");
}
Console.WriteLine($"Material selection required: {container.MaterialSelectionRequired}");

var cache = MaterialPreferenceCacheManager.For<ExampleImportSettings>.Instance.GetForWorkParamsInfo(workParams);
Console.WriteLine($"Preferred material filter: {cache.PreferredMaterialFilter}");

internal record ScanMaterial(string Name, string DisplayName) : IMaterial;

internal record ScanTooth(int AdaId, int BridgeId) : ITooth;

internal class ExampleImportSettings : IImportSettings
{
    public static string ImportId => "ExampleImport";
    public static bool ForceUseDefaultMaterialFilter => true;
    public static bool IsAbutmentMaterialImport => false;
}
