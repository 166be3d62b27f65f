// Plain stand-in for the host program's SylaNex.DataAccess library: a work-parameters configuration held in
// memory, filled by whoever creates it, and a treatment with its parameters and custom info fields.
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.Base.WorkParameters.Model.Treatment;
using SylaNex.Base.WorkParameters.Model.Treatment.Parameters;
using SylaNex.DataAccess.Model.Treatment.TreatmentParameters;
using SylaNex.DentalObjects;
using SylaNex.DentalObjects.Utils;

namespace SylaNex.DataAccess.Model
{
    /// <summary>
    /// One work-parameters configuration, local or, with a user name, from the TelleVex server. Each new instance
    /// is known to <see cref="WorkParamsInfoHelper.FromUriString"/> by its URI.
    /// </summary>
    public class WorkParamsInfo
    {
        public WorkParamsInfo(string historyId, string description, string username = null)
        {
            HistoryId = historyId;
            Description = description;
            Username = username;
            WorkParamsInfoHelper.Register(this);
        }

        public string HistoryId { get; }

        public string Description { get; }

        public string Username { get; }

        public List<Material> Materials { get; } = [];

        public List<WorkParameter> WorkParameters { get; } = [];

        public List<MaterialImage> MaterialImages { get; } = [];

        public MaterialFilterDefinition MaterialFilterDefinition { get; set; }

        public bool IsMaterialFilterEmbedded { get; set; }

        public IComparer<WorkDefinition> CustomMaterialSorter { get; set; }

        public IComparer<WorkDefinition> GetCustomMaterialSorter() => CustomMaterialSorter;

        /// <summary>
        /// "local:HistoryId/Description" or "tellevex:HistoryId/Description/Username", each part escaped.
        /// </summary>
        public string ToUriString() => Username is null
            ? $"local:{Uri.EscapeDataString(HistoryId)}/{Uri.EscapeDataString(Description ?? "")}"
            : $"tellevex:{Uri.EscapeDataString(HistoryId)}/{Uri.EscapeDataString(Description ?? "")}/{Uri.EscapeDataString(Username)}";
    }
}

namespace SylaNex.DataAccess.Model.Treatment
{
    public class Treatment
    {
        public DateTime Date { get; set; }

        public List<ValuedTextualTreatmentParameter> TreatmentParameterList { get; } = [];

        public List<ValuedJobCustomInfoField> CustomInfoFieldList { get; } = [];

        public bool ContainsTreatmentParam(string shortName) => TreatmentParameterList.Any(p => p.Parameter?.ShortName == shortName);

        public bool ContainsCustomInfoField(string shortName) => CustomInfoFieldList.Any(f => f.Field?.ShortName == shortName);
    }

    public class ValuedJobCustomInfoField
    {
        public JobCustomInfoField Field { get; set; }
    }
}

namespace SylaNex.DataAccess.Model.Treatment.TreatmentParameters
{
    public class ValuedTextualTreatmentParameter
    {
        public TextualTreatmentParameter Parameter { get; set; }

        public string Value { get; set; }
    }
}
