// Plain stand-in for the host program's SylaNex.DentalObjects library: material filters, the reading of a
// WorkParamsInfo held in memory, its URIs, the host's tool windows, dependent parameters and the tray
// program's types.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using DentalConfig;
using DentalConfig.Utils;
using DentalGUIHelper;
using SylaNex.DataAccess.Model;

namespace SylaNex.DentalObjects
{
    /// <summary>
    /// A material filter: the materials whose short names match <see cref="Regexp"/>.
    /// </summary>
    public class MaterialFilter
    {
        public string Keyword { get; set; }

        public string Regexp { get; set; }

        public bool IsEnabledForUserSelection { get; set; } = true;
    }

    public class MaterialFilterDefinition
    {
        public List<MaterialFilter> MaterialFilterList { get; } = [];

        public MaterialFilter DefaultFilter { get; set; }

        /// <summary>
        /// Short names of the materials that every filter shows.
        /// </summary>
        public List<string> AlwaysShow { get; } = [];

        public MaterialFilter FindByKeyword(string keyword) => MaterialFilterList.FirstOrDefault(f => f.Keyword == keyword);
    }

    /// <summary>
    /// The machine preferences of the user's work parameters, read from an XML file.
    /// </summary>
    public class WorkParamsMachinePreferenceList
    {
        public static string FileLocation { get; set; } = Path.Join(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SylaNex", "WorkParamsMachinePreferences.xml");

        /// <summary>
        /// Fails where there is no file.
        /// </summary>
        public static OpResult<WorkParamsMachinePreferenceList> Load(string path) => XmlHelper.DeserializeFromXml<WorkParamsMachinePreferenceList>(path);
    }
}

namespace SylaNex.DentalObjects.Converters
{
    /// <summary>
    /// Tells whether a value is a material filter.
    /// </summary>
    public class MaterialFilterToBooleanConverter : IValueConverter
    {
        public WorkParamsMachinePreferenceList WorkParamsMachinePreferenceList { get; set; }

        public WorkParamsInfo WorkParamsUsed { get; set; }

        public object MaterialFilterMatcher { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is MaterialFilter;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

namespace SylaNex.DentalObjects.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Fails where the configuration has no material filter definition.
        /// </summary>
        public static OpResult<MaterialFilterDefinition> GetMaterialFilter(this WorkParamsInfo wp) =>
            new(wp.MaterialFilterDefinition is not null, wp.MaterialFilterDefinition);
    }

    /// <summary>
    /// The layout of the material lists; the stand-in has the defaults only.
    /// </summary>
    public class MaterialLayoutHelper
    {
        public MaterialLayoutHelper(WorkParamsInfo workParamsInfo)
        {
        }

        public bool GetShowMaterialName(bool defaultValue) => defaultValue;

        public double GetRowHeight(bool large) => large ? 48 : 24;
    }

    public static class UI
    {
        /// <summary>
        /// Puts the content into a tool window titled with the translated key; the window closes when the content
        /// requests it and confirms.
        /// </summary>
        public static Window CreateOrActivateToolWindow(FrameworkElement content, string title)
        {
            var window = new DentalToolWindowBase
            {
                Content = content,
                Title = ConfigBase.Translation[title],
                SizeToContent = SizeToContent.WidthAndHeight
            };
            if (content is IDentalToolWindowConfirmOrRequestClosing closingContent)
            {
                closingContent.RequestClosing += _ =>
                {
                    if (closingContent.ConfirmClosing())
                    {
                        window.Close();
                    }
                };
            }

            return window;
        }
    }

    /// <summary>
    /// Finds the work-parameters configuration of a URI (see <see cref="WorkParamsInfo.ToUriString"/>).
    /// </summary>
    public static class WorkParamsInfoHelper
    {
        private static readonly ConcurrentDictionary<string, WorkParamsInfo> _known = new();

        internal static void Register(WorkParamsInfo workParamsInfo) => _known[workParamsInfo.ToUriString()] = workParamsInfo;

        /// <summary>
        /// Null for a URI of no configuration known here.
        /// </summary>
        public static WorkParamsInfo FromUriString(string workParamsUri) => _known.GetValueOrDefault(workParamsUri);

        public static WorkParamsDescriptorMeta GetWorkParamsInfoHistoryId(string workParamsUri)
        {
            var parts = workParamsUri[(workParamsUri.IndexOf(':') + 1)..].Split('/')
                .Select(p => p.Length > 0 ? Uri.UnescapeDataString(p) : null).ToArray();
            return workParamsUri.StartsWith("tellevex:")
                ? new WorkParamsDescriptorTelleVexMeta { HistoryId = parts[0], Description = parts.ElementAtOrDefault(1), Username = parts.ElementAtOrDefault(2) }
                : new WorkPamsDescriptorLocalMeta { HistoryId = parts[0], Description = parts.ElementAtOrDefault(1) };
        }
    }

    public abstract class WorkParamsDescriptorMeta
    {
        public string HistoryId { get; init; }
    }

    public class WorkPamsDescriptorLocalMeta : WorkParamsDescriptorMeta
    {
        public string Description { get; init; }
    }

    public class WorkParamsDescriptorTelleVexMeta : WorkParamsDescriptorMeta
    {
        public string Description { get; init; }

        public string Username { get; init; }
    }
}

namespace SylaNex.DentalObjects.Model.Treatment.Parameters.Dependent
{
    /// <summary>
    /// A parameter whose values depend on the value of another.
    /// </summary>
    public class DependentParameter
    {
        public string ShortName { get; set; }

        public List<DependentTextParamValueGroup> DependentValues { get; } = [];
    }

    /// <summary>
    /// The values a dependent parameter offers for one value (<see cref="ValueReference"/>) of its parameter.
    /// </summary>
    public class DependentTextParamValueGroup
    {
        public string ValueReference { get; set; }

        public List<DependentParamTextValue> ValueList { get; } = [];
    }

    public class DependentParamTextValue
    {
        public string ShortName { get; set; }
    }
}

namespace SylaNex.DentalObjects.Controllers
{
    public class ImportInfo
    {
    }

    public class ImportConflictResolverMenuItem
    {
    }

    public class ColumnInfo
    {
    }
}
