/*
 * Tests three import helpers against in-memory work parameters. Each test builds parameter objects
 * with the local builders, wraps them in a DAO factory, and checks the material short names or the
 * completed treatment that a helper produces. Every factory gets a new random history id, so no
 * test sees another test's data.
 */
using SylaNex.Base.WorkParameters.DAO;
using SylaNex.Base.WorkParameters.Model.Treatment;
using SylaNex.Base.WorkParameters.Model.Treatment.Parameters;
using SylaNex.DataAccess.Model;
using SylaNex.DataAccess.Model.Treatment;
using SylaNex.DataAccess.Model.Treatment.TreatmentParameters;
using SylaNex.DentalObjects.Model.Treatment.Parameters.Dependent;
using Xunit;

namespace SylaNex.Import.Common.Tests;

public class HelperTests
{
    /// <summary>
    /// Each tuple becomes one value group keyed by its reference value and lists its material short
    /// names in the given order, duplicates included.
    /// </summary>
    private static DependentParameter Dependent(string shortName, params (string Reference, string[] Materials)[] values)
    {
        var parameter = new DependentParameter { ShortName = shortName };
        foreach (var (reference, materials) in values)
        {
            var group = new DependentTextParamValueGroup { ValueReference = reference };
            group.ValueList.AddRange(materials.Select(m => new DependentParamTextValue { ShortName = m }));
            parameter.DependentValues.Add(group);
        }
        return parameter;
    }

    /// <summary>
    /// The set gets a new GUID string as id and the description "Lab"; called with no arguments it
    /// holds no parameters at all.
    /// </summary>
    private static DAOFactory CreateDaoFactory(params WorkParameter[] parameters)
    {
        var workParams = new WorkParamsInfo(Guid.NewGuid().ToString(), "Lab");
        workParams.WorkParameters.AddRange(parameters);
        return DAOFactory.CreateFromWorkParams(workParams);
    }

    [Fact]
    public void Abutment_materials_are_those_of_custom_abutments()
    {
        // Only the CustomAbutment group of MaterialAbutment counts: the expected result keeps the
        // duplicate Ti and ignores the StockAbutment group.
        var implantType = new TextualParameter
        {
            ShortName = "ImplantType",
            DependentParameters = { Dependent("MaterialAbutment", ("StockAbutment", ["Ti"]), ("CustomAbutment", ["Ti", "ZrO2", "Ti"])) }
        };

        Assert.Equal(["Ti", "ZrO2", "Ti"], AbutmentMaterialHelper.GetAbutmentMaterialShortNames(CreateDaoFactory(implantType)));

        // The two failures throw a plain Exception and differ only by Message: no ImplantType
        // parameter at all, versus one whose MaterialAbutment lacks a CustomAbutment group.
        var error = Assert.Throws<Exception>(() => AbutmentMaterialHelper.GetAbutmentMaterialShortNames(CreateDaoFactory()));
        Assert.Equal("ScanImportCommon.RestorationTypeImplantBasedNotSupported", error.Message);
        var withoutCustom = new TextualParameter { ShortName = "ImplantType", DependentParameters = { Dependent("MaterialAbutment", ("StockAbutment", ["Ti"])) } };
        error = Assert.Throws<Exception>(() => AbutmentMaterialHelper.GetAbutmentMaterialShortNames(CreateDaoFactory(withoutCustom)));
        Assert.Equal("ScanImportCommon.AbutmentMaterialsNotSupported", error.Message);
    }

    [Fact]
    public void Bar_materials_are_those_of_the_design_mode()
    {
        var barDesignMode = new NumericParameterEnumerative
        {
            ShortName = "BarDesignMode",
            DependentParameters = { Dependent("MaterialBar", ("Milled", ["Ti", "CoCr"]), ("Cast", ["Au"])) }
        };
        var daoFactory = CreateDaoFactory(barDesignMode);

        // Materials are chosen by the design-mode value passed in. An unknown mode such as
        // Printed, or a missing BarDesignMode parameter, gives an empty list, where the abutment
        // helper throws instead.
        Assert.Equal(["Ti", "CoCr"], BarMaterialHelper.GetBarMaterialShortNames(daoFactory, "Milled"));
        Assert.Empty(BarMaterialHelper.GetBarMaterialShortNames(daoFactory, "Printed"));
        Assert.Empty(BarMaterialHelper.GetBarMaterialShortNames(CreateDaoFactory(), "Milled"));
    }

    [Fact]
    public void Imported_treatment_gets_the_missing_parameters_and_fields()
    {
        // Local builder for a catalogue parameter with a default and its allowed values;
        // defaultValue may be null.
        static TextualTreatmentParameter Parameter(string shortName, string defaultValue, params string[] values)
        {
            var parameter = new TextualTreatmentParameter { ShortName = shortName, DefaultValue = defaultValue };
            parameter.ParameterValueList.AddRange(values);
            return parameter;
        }
        // The treatment already holds Shade valued A2 and the Order field, so the helper must keep
        // both without duplicating or resetting them.
        var shade = Parameter("Shade", "A1", "A1", "A2");
        var treatment = new Treatment { Date = new DateTime(2020, 1, 1) };
        treatment.TreatmentParameterList.Add(new ValuedTextualTreatmentParameter { Parameter = shade, Value = "A2" });
        var orderField = new JobCustomInfoField { ShortName = "Order" };
        treatment.CustomInfoFieldList.Add(new ValuedJobCustomInfoField { Field = orderField });

        // Of the four catalogue parameters, Empty has no allowed values and must not be added.
        // Occlusion gets its default Light, and Margin, whose default is null, gets
        // NO_DEFAULT_VALUE.
        TextualTreatmentParameterHelper.CompleteImportedTreatmentData(
            treatment,
            [shade, Parameter("Occlusion", "Light", "Light", "Heavy"), Parameter("Margin", null, "Chamfer"), Parameter("Empty", "X")],
            [orderField, new JobCustomInfoField { ShortName = "Patient" }]);

        // Order is checked too: the existing Shade entry stays first and the added entries follow
        // in catalogue order.
        Assert.Equal(
            [("Shade", "A2"), ("Occlusion", "Light"), ("Margin", TextualTreatmentParameter.NO_DEFAULT_VALUE)],
            treatment.TreatmentParameterList.Select(p => (p.Parameter.ShortName, p.Value)));
        Assert.Equal(["Order", "Patient"], treatment.CustomInfoFieldList.Select(f => f.Field.ShortName));
        // The 2020 date must be replaced by a current time stamp, accepted if it falls within the
        // last minute.
        Assert.True(treatment.Date > DateTime.Now.AddMinutes(-1));
    }
}
