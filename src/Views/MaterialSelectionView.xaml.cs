/*
 * Shows one ConstructionView for each group of constructions that share a source material and
 * collects the user's material choice for each group. The OK button is enabled only while every
 * view has a selected material; clicking it also checks IsValidSelection on every view, then marks
 * the selection done and raises RequestClosing for the host. Callers read the outcome through
 * IMaterialSelection, which yields one MaterialMappingPreferences per group. Once loaded, the view
 * caps its height at three quarters of the hosting screen's working area and recomputes that cap
 * whenever the window's DPI changes.
 */
using DentalConfig;
using DentalConfig.Resources.Translation;
using DentalConfig.Utils;
using SylaNex.Base.WorkParameters.Model.Materials;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects;
using SylaNex.DentalObjects.Utils;
using SylaNex.Import.Common.Model;
using SylaNex.Import.Common.Model.Constructions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SylaNex.Import.Common.Views
{
    /// <summary>
    /// Interactions for MaterialSelectionView.xaml.
    /// </summary>
    public partial class MaterialSelectionView : UserControl, IDentalToolWindowConfirmOrRequestClosing, IMaterialSelection
    {
        /// <summary>
        /// Becomes true only after a click on OK with valid selections; any other close leaves it
        /// false.
        /// </summary>
        private bool _isSelectionDone;
        private readonly bool _showMaterialName;
        /// <summary>
        /// Maps each construction group to its view; it drives both the OK-button state and the
        /// result returned by GetMaterialForGroups.
        /// </summary>
        private readonly Dictionary<ConstructionGroup, ConstructionView> _constructionViews = new Dictionary<ConstructionGroup, ConstructionView>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialSelectionView"/> class for sepecifying the interface.
        /// </summary>
        public MaterialSelectionView()
        {
            this.InitializeComponent();
            // Applies the configurator to the visual tree of the parameterless instance as well,
            // since the full constructor chains through here.
            VisualTreeConfigurator.Walk(this);
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialSelectionView"/> class for performing the manipulation.
        /// </summary>
        public MaterialSelectionView(ConstructionContainer constrContainer, WorkParamsInfo wpInfo, MaterialLayoutHelper layoutHelper, bool isMaterialFilterSelectionRequired, string preferredMaterialFilter)
            : this()
        {
            _showMaterialName = layoutHelper.GetShowMaterialName(false);

            foreach (var group in constrContainer.ConstructionsGroupedBySourceMaterial)
            {
                // Copied for each group so that replacing an unknown material turns the suggestion
                // off for that group alone.
                bool suggestSaveMaterialPreference = constrContainer.SuggestToSaveMaterialPreference;
                IMaterial sourceMaterial = constrContainer.GetMaterialForConstructionGroup(group);
                // A missing material, or one whose name counts as unknown or empty, is replaced by
                // a placeholder with a translated display name.
                if (WorkDefinition.IsUnknownMaterialShortNameOrEmpty(sourceMaterial?.Name))
                {
                    sourceMaterial = new SourceMaterial("Unknown material", ConfigBase.Translation["ScanImportCommon.MaterialSelection.UnknownMaterial"]);
                    suggestSaveMaterialPreference = false;
                }

                // The view gets both the group-specific suggestion flag and the container's
                // unmodified flag as separate arguments.
                var view = new ConstructionView(wpInfo, group.AvailableMaterials.ToList(), layoutHelper, preferredMaterialFilter, isMaterialFilterSelectionRequired, suggestSaveMaterialPreference, constrContainer.SuggestToSaveMaterialPreference)
                {
                    Description = ConfigBase.Translation[group.NoSuitableMaterialFoundProvidedFullListInstead ? "ScanImportCommon.MaterialSelection.YourMaterialChoiceFullList" : "ScanImportCommon.MaterialSelection.YourMaterialChoice"],                    
                };
                // Builds the translation key from the item count, e.g. a single item yields
                // "ScanImportCommon.MaterialSelection.ToothLabel" and several yield
                // "...TeethLabel".
                view.SetToothLabel(ConfigBase.Translation["ScanImportCommon.MaterialSelection.T" + (group.ContainsSingleAtomicItemOnly ? "oo" : "ee") + "thLabel"], group.AtomicItems);
                view.SourceMaterialLabel = string.IsNullOrEmpty(sourceMaterial.DisplayName) ? sourceMaterial.Name : sourceMaterial.DisplayName;
                view.PropertyChanged += OnConstructionViewPropertyChanged;
                spMaterialSelectionContainer.Children.Add(view);

                // Dictionary.Add throws if the same group appears twice.
                _constructionViews.Add(group, view);
            }

            // Runs the handler once with null arguments, which it ignores, to set the initial
            // OK-button state; with no groups OK starts enabled.
            OnConstructionViewPropertyChanged(null, null);
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // Unsubscribing makes the setup run only once, even if Loaded is raised again later.
            this.Loaded -= OnLoaded;

            // Now that we know for sure the UI is initialized, let's get the hosting window.
            var window = Window.GetWindow(this);
            // Without a hosting window no height cap is applied and no DPI handler is attached.
            if (window != null)
            {
                SetMaxHeightForCurrentScreen(window);
                window.DpiChanged += W_DpiChanged;
            }
        }

        private void W_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            // A sender that is not a Window becomes null and is rejected by the null check below.
            SetMaxHeightForCurrentScreen(sender as Window);
        }

        private void SetMaxHeightForCurrentScreen(Window window)
        {
            ArgumentNullException.ThrowIfNull(window);
            SolverenSystemHelper.GetDPISettingsForWindow(out _, out var systemDPIY, window);
            var screen = WPFScreen.GetScreenFrom(window);
            if (screen != null)
            {
                // Scales the working-area height by 96 over the vertical DPI and keeps 75 percent,
                // e.g. 1440 at 144 DPI gives 1440 × 96 / 144 × 0.75 = 720.
                dpRoot.MaxHeight = screen.WorkingArea.Height * (96d / systemDPIY) * 0.75;
            }
        }

        private void OnConstructionViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Enabled only when no view lacks a selected material, so any group still unselected
            // disables OK.
            bOk.IsEnabled = !_constructionViews.Any(i => i.Value.SelectedMaterial == null);
        }

        bool IMaterialSelection.IsSelectionDone => _isSelectionDone;

        bool IMaterialSelection.ShowMaterialName => _showMaterialName;

        IDictionary<ConstructionGroup, MaterialMappingPreferences> IMaterialSelection.GetMaterialForGroups()
        {
            Dictionary<ConstructionGroup, MaterialMappingPreferences> dict = new Dictionary<ConstructionGroup, MaterialMappingPreferences>();

            foreach (var item in _constructionViews)
            {
                var view = item.Value;
                // When a view allows no user interaction, only its selected material is passed on:
                // both preference flags become false and the filter becomes null.
                dict.Add(item.Key, new MaterialMappingPreferences(
                    view.SelectedMaterial,
                    view.IsUserInteractionPossible ? view.MakePreferredMaterial : false,
                    view.IsUserInteractionPossible ? view.SelectedMaterialFilter : null,
                    view.IsUserInteractionPossible ? view.MakePreferredProductionType : false));
            }

            return dict;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This check is separate from the OK-button state; an invalid selection shows a
            // warning and keeps the dialog open with the selection not marked done.
            if (_constructionViews.Values.Any(x => !x.IsValidSelection))
            {
                SolverenMessageBox.Show(ConfigBase.Translation["ScanImportCommon.MaterialSelection.ChooseMaterial"], ConfigBase.Translation["Warning"]);
                return;
            }

            // The flag is set before closing and stays true even when no host listens to
            // RequestClosing.
            _isSelectionDone = true;
            Close();
        }

        /// <inheritdoc/>
        public bool ConfirmClosing() => true;

        /// <inheritdoc/>
        public event RequestClosingEvent RequestClosing;

        private void Close()
        {
            // ConfirmClosing always returns true here, so the event fires whenever there is a
            // subscriber.
            if (RequestClosing != null && ConfirmClosing())
            {
                this.RequestClosing(this);
            }
        }

        /// <summary>
        /// Represents the source material for error scenarios.
        /// </summary>
        /// <param name="Name">The material name</param>
        /// <param name="DisplayName">The display name</param>
        private record SourceMaterial(string Name, string DisplayName) : IMaterial;
    }

    /// <summary>
    /// Represents the preferences for materials and products choices.
    /// </summary>
    public class MaterialMappingPreferences
    {
        /// <summary>
        /// Gets a value indicating whether the selected material is the preferred one.
        /// </summary>
        public bool MakeSelectedMaterialPreferred { get; private set; }

        /// <summary>
        /// Gets or sets the selected material.
        /// </summary>
        public WorkDefinition SelectedMaterial { get; set; }

        /// <summary>
        /// Gets a value indicating whether the selected material filter is the preferred one.
        /// </summary>
        public bool MakeSelectedMaterialFilterPreferred { get; private set; }

        /// <summary>
        /// Gets the selected material filter.
        /// </summary>
        public MaterialFilter SelectedMaterialFilter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialMappingPreferences"/> class.
        /// </summary>
        public MaterialMappingPreferences(WorkDefinition selectedMaterial, bool makeSelectedMaterialPreferred, MaterialFilter selectedMaterialFilter, bool makeSelectedMaterialFilterPreferred)
        {
            // Only SelectedMaterial keeps a public setter; the other three values are fixed once
            // the object is constructed.
            this.SelectedMaterial = selectedMaterial;
            this.MakeSelectedMaterialPreferred = makeSelectedMaterialPreferred;
            this.SelectedMaterialFilter = selectedMaterialFilter;
            this.MakeSelectedMaterialFilterPreferred = makeSelectedMaterialFilterPreferred;
        }
    }
}
