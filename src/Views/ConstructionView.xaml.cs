/*
 * A WPF control for picking a material for one or more tooth constructions. The parameterized
 * constructor loads the material filter definition, decides whether the user can choose at all,
 * picks a starting filter and sorts the materials. The material list is then filtered through its
 * default collection view by comparing each material's matching filter index with the selected
 * filter. SetToothLabel fills _toothRuns with one run per construction. UpdateToothCompatibility
 * restyles those runs whenever the material selection changes, and the selection handler also
 * recomputes the preferred-material checkbox from the same teeth.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DentalConfig;
using SylaNex.Base.WorkParameters.Model;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects;
using SylaNex.DentalObjects.Converters;
using SylaNex.DentalObjects.Utils;
using SylaNex.Import.Common.Model.Constructions;

namespace SylaNex.Import.Common.Views
{
    /// <summary>
    /// Interaction logic for ConstructionView.xaml
    /// </summary>
    public partial class ConstructionView : UserControl, INotifyPropertyChanged
    {
        #region properties

        /// <summary>
        /// Backing store for MaterialFilterDefinition; FilterCallback reads its AlwaysShow list,
        /// and the constructor uses it to look up the initial filter.
        /// </summary>
        public static readonly DependencyProperty MaterialFilterDefinitionProperty = DependencyProperty.RegisterAttached("MaterialFilterDefinition",
            typeof(MaterialFilterDefinition), typeof(ConstructionView));
        /// <summary>
        /// Set once in the parameterized constructor from the layout helper; no change notification
        /// is raised for it.
        /// </summary>
        private bool _showMaterialName;
        public bool ShowMaterialName => _showMaterialName;

        public MaterialFilterDefinition MaterialFilterDefinition
        {
            get => (MaterialFilterDefinition)GetValue(MaterialFilterDefinitionProperty);
            set => SetValue(MaterialFilterDefinitionProperty, value);
        }

        /// <summary>
        /// True as soon as any material is selected, including one chosen automatically.
        /// </summary>
        public bool IsValidSelection => cbMaterials.SelectedIndex != -1;

        private string _preferredMaterialFilter;
        private WorkParamsMachinePreferenceList _userMachinePreferences;
        /// <summary>
        /// Never null after the parameterized constructor, which falls back to an empty definition.
        /// </summary>
        private MaterialFilterDefinition _mfd;

        /// <summary>
        /// Non-null only after SetToothLabel; UpdateToothCompatibility treats null as "no per-tooth
        /// label" and returns early.
        /// </summary>
        private Run _toothPrefixRun;
        /// <summary>
        /// One entry per construction, pairing its label run with that construction's tooth items;
        /// the compatibility styling, the preferred-material checkbox and GetApplicableTeethSuffix
        /// all read this list.
        /// </summary>
        private readonly List<(Run Run, IReadOnlyCollection<ToothConstruction> Teeth)> _toothRuns = [];

        /// <summary>
        /// Brushes are attached with SetResourceReference, so the runs follow later changes to
        /// these resources.
        /// </summary>
        private const string CompatibleBrushKey = "PositiveFeedbackBrush";
        private const string IncompatibleBrushKey = "ValidationErrorBrush";

        /// <summary>
        /// Assigning plain text discards the per-construction runs, so compatibility styling stops
        /// and GetApplicableTeethSuffix sees no teeth.
        /// </summary>
        public string ToothLabel
        {
            get => tbToothLabel.Text;
            set
            {
                _toothRuns.Clear();
                _toothPrefixRun = null;
                tbToothLabel.Text = value;
            }
        }

        /// <summary>
        /// Builds the label as the prefix run followed by one run per construction, separated by a
        /// non-breaking space and a bar. For example, prefix "Teeth: " with constructions A and B
        /// gives "Teeth: A| B" visually as "A | B". Only ToothConstruction atomic items are
        /// tracked; other item types are ignored.
        /// </summary>
        public void SetToothLabel(string prefix, IEnumerable<Construction> constructions)
        {
            _toothRuns.Clear();
            tbToothLabel.DataContext = this;
            tbToothLabel.Inlines.Clear();
            _toothPrefixRun = new Run(prefix);
            tbToothLabel.Inlines.Add(_toothPrefixRun);
            var isFirst = true;
            foreach (var construction in constructions)
            {
                if (!isFirst)
                {
                    // The non-breaking space keeps the separator on the same line as the preceding
                    // name when the text wraps.
                    tbToothLabel.Inlines.Add(new Run("\u00A0| "));
                }
                isFirst = false;
                var run = new Run(construction.Name);
                tbToothLabel.Inlines.Add(run);
                _toothRuns.Add((run, construction.AtomicItems.OfType<ToothConstruction>().ToList()));
            }

            UpdateToothCompatibility();
        }

        /// <summary>
        /// Works in two passes: first it styles each construction run, then it rebuilds the prefix
        /// tooltip with one line per work type across all constructions.
        /// </summary>
        private void UpdateToothCompatibility()
        {
            if (_toothPrefixRun == null)
            {
                return;
            }

            var selectedMaterial = SelectedMaterial;
            foreach (var (run, teeth) in _toothRuns)
            {
                // Lists each translated work type once, even when several teeth share it.
                var workTypeToolTip = string.Join(", ", teeth.Select(t => WorkType.Translate(t.WorkType)).Distinct());
                // With no selection, local values are cleared so the run falls back to its
                // inherited appearance.
                if (selectedMaterial == null)
                {
                    run.ClearValue(TextElement.ForegroundProperty);
                    run.ClearValue(TextElement.FontFamilyProperty);
                    run.ClearValue(Inline.TextDecorationsProperty);
                    run.ToolTip = workTypeToolTip;
                }
                else if (teeth.All(t => t.IsMaterialAvailable(selectedMaterial)))
                {
                    // A construction counts as compatible only when every one of its teeth accepts
                    // the material; a construction with no tooth items counts as compatible
                    // because All on an empty sequence is true.
                    run.SetResourceReference(TextElement.ForegroundProperty, CompatibleBrushKey);
                    run.ClearValue(TextElement.FontFamilyProperty);
                    run.ClearValue(Inline.TextDecorationsProperty);
                    run.ToolTip = workTypeToolTip;
                }
                else
                {
                    // Incompatible constructions get the error brush, the content font and a
                    // strikethrough, and their tooltip appends a translated message naming the
                    // material.
                    run.SetResourceReference(TextElement.ForegroundProperty, IncompatibleBrushKey);
                    run.SetResourceReference(TextElement.FontFamilyProperty, "ContentFontFamily");
                    run.TextDecorations = TextDecorations.Strikethrough;
                    var incompatibleToolTip = new TextBlock { Tag = new VisualTreeConfigurator.IgnoreToken() };
                    incompatibleToolTip.Inlines.Add(new Run(workTypeToolTip));
                    incompatibleToolTip.Inlines.Add(new LineBreak());
                    incompatibleToolTip.Inlines.Add(CreateIncompatibleRun(
                        ConfigBase.Translation.StringFormat("ScanImportCommon.MaterialSelection.SelectionNotApplicableToWorkType",
                            selectedMaterial.Material.FullName)));
                    run.ToolTip = incompatibleToolTip;
                }
            }

            // Example: two teeth of one work type and one of another give two tooltip lines, each
            // colored by whether all teeth in that group accept the selected material.
            var toothPrefixStatus = new TextBlock { Tag = new VisualTreeConfigurator.IgnoreToken() };
            foreach (var group in _toothRuns.SelectMany(r => r.Teeth).GroupBy(t => t.WorkType))
            {
                // A line break is inserted only between groups, never before the first.
                if (toothPrefixStatus.Inlines.Count > 0)
                {
                    toothPrefixStatus.Inlines.Add(new LineBreak());
                }
                var tooltip = $"{WorkType.Translate(group.Key)}: {string.Join(", ", group.Select(t => t.Name))}";
                if (selectedMaterial == null)
                {
                    toothPrefixStatus.Inlines.Add(new Run(tooltip));
                }
                else if (group.All(t => t.IsMaterialAvailable(selectedMaterial)))
                {
                    var compatibleRun = new Run(tooltip);
                    compatibleRun.SetResourceReference(TextElement.ForegroundProperty, CompatibleBrushKey);
                    toothPrefixStatus.Inlines.Add(compatibleRun);
                }
                else
                {
                    toothPrefixStatus.Inlines.Add(CreateIncompatibleRun($"{tooltip} {ConfigBase.Translation["ScanImportCommon.MaterialSelection.SelectionNotApplicableToWorkTypeShort"]}"));
                }
            }
            _toothPrefixRun.ToolTip = toothPrefixStatus;
        }

        /// <summary>
        /// Considers teeth from all constructions together; when the label was set through
        /// ToothLabel, the sequence passed on is empty.
        /// </summary>
        internal string GetApplicableTeethSuffix(WorkDefinition material)
        {
            return ToothConstruction.GetApplicableTeethSuffix(_toothRuns.SelectMany(r => r.Teeth), material);
        }

        private static Run CreateIncompatibleRun(string text)
        {
            var run = new Run(text);
            run.SetResourceReference(TextElement.ForegroundProperty, IncompatibleBrushKey);
            return run;
        }

        public string Description
        {
            get => tbDescr.Text;
            set => tbDescr.Text = value;
        }

        public string SourceMaterialLabel
        {
            get { return tbiSourceMaterial.Text; }
            set { tbiSourceMaterial.Text = value; }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected item is not a WorkDefinition.
        /// </summary>
        public WorkDefinition SelectedMaterial => cbMaterials.SelectedItem as WorkDefinition;

        public bool MakePreferredMaterial
        {
            get { return chkbMakePreferredMaterial.IsChecked.GetValueOrDefault(); }
        }

        public bool MakePreferredProductionType
        {
            get { return chkbMakePreferredProductionType.IsChecked.GetValueOrDefault(); }
        }

        /// <summary>
        /// Null when no filter is selected; a selected item of another type would throw on the
        /// cast.
        /// </summary>
        public MaterialFilter SelectedMaterialFilter => (MaterialFilter)cbFilter.SelectedItem;

        public static readonly DependencyProperty AvailableMaterialsProperty = DependencyProperty.RegisterAttached("AvailableMaterials",
            typeof(List<WorkDefinition>), typeof(ConstructionView));

        /// <summary>
        /// Only assignments through this wrapper reapply the filter; values set directly on the
        /// dependency property do not call UpdateMaterialFilter.
        /// </summary>
        public List<WorkDefinition> AvailableMaterials
        {
            get => (List<WorkDefinition>)GetValue(AvailableMaterialsProperty);
            set
            {
                SetValue(AvailableMaterialsProperty, value);
                UpdateMaterialFilter();
            }
        }

        /// <summary>
        /// When false, FilterCallback accepts every material regardless of the selected filter.
        /// </summary>
        public bool IsMaterialFilterSelectionRequired { get; set; } = true;

        public bool MakePreferredProductionTypeDefault { get; set; } = true;
         
        public double MaterialImageHeight { get; private set; }

        /// <summary>
        /// False only when exactly one material was supplied; the control then selects it and hides
        /// itself.
        /// </summary>
        public bool IsUserInteractionPossible { get; private set; }

        public bool HasMaterialFilters
        {
            get { return (bool)GetValue(HasMaterialFiltersProperty); }
            set { SetValue(HasMaterialFiltersProperty, value); }
        }

        public static readonly DependencyProperty HasMaterialFiltersProperty = DependencyProperty.RegisterAttached("HasMaterialFilters",
            typeof(bool), typeof(ConstructionView));
        #endregion

        /// <summary>
        /// The visual tree walk runs right after InitializeComponent, so it sees the elements
        /// declared in XAML.
        /// </summary>
        public ConstructionView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            VisualTreeConfigurator.Walk(this);
        }

        /// <summary>
        /// DataContext is set to the control so XAML bindings resolve against its own properties.
        /// The filter handler is attached here, so the constructor's initial filter selection does
        /// not go through it.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DataContext = this;
            cbFilter.SelectionChanged += cbFilter_SelectionChanged;
            // The filter is attached to the default view of ItemsSource, so it must be reapplied
            // after ItemsSource is assigned.
            cbMaterials.ItemsSource = AvailableMaterials;
            UpdateMaterialFilter();
        }

        private void cbFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateMaterialFilter();
        }

        public ConstructionView(WorkParamsInfo wpInfo,
            List<WorkDefinition> materialList,
            MaterialLayoutHelper materialLayoutHelper,
            string preferredMaterialFilter, bool isMaterialFilterSelectionRequired,
            bool suggestToSaveMaterialPreference,
            bool suggestToSaveMaterialFilterPreference = true)
            : this()
        {
            this.IsMaterialFilterSelectionRequired = isMaterialFilterSelectionRequired;
            // Offering to save the filter preference makes sense only when a filter choice is
            // required and the caller allows it.
            this.MakePreferredProductionTypeDefault = isMaterialFilterSelectionRequired && suggestToSaveMaterialFilterPreference;
            _mfd = wpInfo.GetMaterialFilter().Result ?? new MaterialFilterDefinition();

            // With an embedded filter, the user's machine preferences are loaded and handed to the
            // converter resource; if loading fails, the converter is left unchanged.
            if (wpInfo.IsMaterialFilterEmbedded)
            {
                var opResult = WorkParamsMachinePreferenceList.Load(WorkParamsMachinePreferenceList.FileLocation);
                if (opResult.Success)
                {
                    _userMachinePreferences = opResult.Result;
                    var converter = FindResource("MaterialFilterToBooleanConverter") as MaterialFilterToBooleanConverter;
                    converter.WorkParamsMachinePreferenceList = _userMachinePreferences;
                    converter.WorkParamsUsed = wpInfo;
                    converter.MaterialFilterMatcher = null;
                }
            }
            // Example: a null or empty list, or one with three materials, gives true; a list with
            // exactly one material gives false.
            IsUserInteractionPossible = (materialList == null || materialList.Count != 1);
            _showMaterialName = materialLayoutHelper.GetShowMaterialName(false);
            MaterialImageHeight = materialLayoutHelper.GetRowHeight(false);
            _preferredMaterialFilter = preferredMaterialFilter;
            // False when the list is null, because null?.Count > 0 evaluates to false, and also
            // false when the list is empty.
            HasMaterialFilters = _mfd.MaterialFilterList?.Count > 0;

            if (IsUserInteractionPossible)
            {
                MaterialFilterDefinition = _mfd;
                if (HasMaterialFilters)
                {
                    MaterialFilter selectedMaterialFilter = null;
                    // The preferred keyword is tried first; if it is empty or matches no filter,
                    // the definition's default filter is used.
                    if (!string.IsNullOrEmpty(preferredMaterialFilter))
                    {
                        selectedMaterialFilter = MaterialFilterDefinition.FindByKeyword(preferredMaterialFilter);
                    }

                    if (selectedMaterialFilter == null)
                    {
                        selectedMaterialFilter = MaterialFilterDefinition.DefaultFilter;
                    }

                    cbFilter.SelectedItem = selectedMaterialFilter;
                }
                else
                {
                    // Without filters, filter selection and its preference checkbox are switched
                    // off, so FilterCallback lets everything through.
                    cbFilter.IsEnabled = false;
                    IsMaterialFilterSelectionRequired = false;
                    MakePreferredProductionTypeDefault = false;
                    chkbMakePreferredProductionType.IsEnabled = false;
                }
            }

            // A null list is treated as empty; the setter also reapplies the filter.
            AvailableMaterials = SortMaterials(materialList ?? [], wpInfo);

            if (!IsUserInteractionPossible)
            {
                // With a single material, it is preselected, no preference is proposed and the
                // control is collapsed.
                cbMaterials.SelectedItem = AvailableMaterials[0];
                chkbMakePreferredMaterial.IsChecked = false;
                Visibility = Visibility.Collapsed;
            }
            else
            {
                // Kept so cbMaterials_SelectionChanged can recompute the checkbox each time the
                // selection changes.
                _suggestToSaveMaterialPreference = suggestToSaveMaterialPreference;
                chkbMakePreferredMaterial.IsChecked = suggestToSaveMaterialPreference;
            }
        }

        /// <summary>
        /// Sorts the materials for display in cbMaterial. Which sort order is used depends on the WorkParams 
        /// and on Config.ApplicationSettings.MaterialSortOrder.
        /// </summary>
        /// <param name="materials">the materials to sort</param>
        /// <param name="wpInfo">the WorkParams used</param>
        /// <returns>the sorted materials</returns>
        public static List<WorkDefinition> SortMaterials(IEnumerable<WorkDefinition> materials, WorkParamsInfo wpInfo)
        {
            // Name comparisons ignore case and follow the current culture; sort orders not listed
            // in the switch keep the input order.
            var comparer = StringComparer.CurrentCultureIgnoreCase;
            switch (Config.ApplicationSettings.MaterialSortOrder)
            {
                case MaterialSortOrder.Alphabetical:
                    return materials.OrderBy(x => x.Material.FullName, comparer).ToList();
                case MaterialSortOrder.Custom:
                    var customMaterialComparer = wpInfo.GetCustomMaterialSorter();
                    // The custom comparer decides first and names break ties; with no custom
                    // sorter, the list falls back to alphabetical order.
                    return customMaterialComparer != null
                        ? materials.OrderBy(x => x, customMaterialComparer).ThenBy(x => x.Material.FullName, comparer).ToList()     // Sort by comparer first, and then by name
                        : materials.OrderBy(x => x.Material.FullName, comparer).ToList();                                           // Fallback to alphabetical sorting
                default:
                    return materials.ToList();
            }
        }

        /// <summary>
        /// Filtering applies only while the filter combobox is visible and filters exist; otherwise
        /// the filter is cleared and all materials show. Items reflects the filtered view, so a
        /// filter that leaves exactly one material selects it automatically.
        /// </summary>
        private void UpdateMaterialFilter()
        {
            var viewSource = System.Windows.Data.CollectionViewSource.GetDefaultView(cbMaterials.ItemsSource);
            if (viewSource != null)
            {
                viewSource.Filter = (cbFilter.Visibility == Visibility.Visible && HasMaterialFilters) 
                    ? FilterCallback 
                    : null;
                if (cbMaterials.Items.Count == 1)
                {
                    cbMaterials.SelectedItem = cbMaterials.Items[0];
                }
            }
        }

        /// <summary>
        /// A material passes when filtering is not required, when its short name is in AlwaysShow,
        /// or when its first matching filter is the selected one. Example: a name matching filters
        /// 0 and 1 appears only under filter 0. A name matching none gets -1 and therefore shows
        /// only while no filter is selected, since SelectedIndex is then also -1.
        /// </summary>
        private bool FilterCallback(object item)
        {
            if (IsMaterialFilterSelectionRequired is false)
            {
                return true;
            }
            var text = ((WorkDefinition)item).Material.ShortName;
            if (MaterialFilterDefinition != null && MaterialFilterDefinition.AlwaysShow.Contains(text))
            {
                return true;
            }

            if (GetMatchNumber(text) == cbFilter.SelectedIndex)
            {
                return true;
            }

            // no match found
            return false;
        }

        /// <summary>
        /// Returns the position of the first filter whose pattern matches anywhere in the name,
        /// because Regex.Match is not anchored. The order of cbFilter.Items therefore decides ties,
        /// and -1 means no filter matched.
        /// </summary>
        private int GetMatchNumber(string s)
        {
            var idx = 0;
            foreach (MaterialFilter f in cbFilter.Items)
            {
                if (Regex.Match(s, f.Regexp).Success)
                {
                    return idx;
                }

                idx++;
            }

            return -1;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Remains false when the control is not interactive, because only the interactive branch
        /// of the constructor sets it.
        /// </summary>
        private bool _suggestToSaveMaterialPreference;

        /// <summary>
        /// Restyles the tooth runs first. The preferred-material checkbox is proposed only when
        /// saving is suggested and every tooth across all constructions accepts the new material.
        /// The property notification lets bindings to SelectedMaterial refresh.
        /// </summary>
        private void cbMaterials_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateToothCompatibility();
            if (IsUserInteractionPossible)
            {
                chkbMakePreferredMaterial.IsChecked = _suggestToSaveMaterialPreference && _toothRuns.SelectMany(r => r.Teeth).All(t => t.IsMaterialAvailable(SelectedMaterial));
            }
            RaisePropertyChanged("SelectedMaterial");
        }
    }
}
