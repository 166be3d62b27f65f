/*
 * Lists every stored material preference cache and lets the user delete entries or leave the view.
 * Each cache loaded from the manager is wrapped in an abutment or a treatment view model, chosen
 * by the manager's IsAbutmentMaterialImport flag, and added to Items. A delete request from a view
 * model goes to the manager first; only when the manager reports success is the view model cleaned
 * up and dropped from Items. The back button raises Closing so the host can switch views.
 */
using DentalConfig;
using DentalConfig.Theming;
using SylaNex.Import.Common.Model.Preferences;
using SylaNex.Import.Common.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace SylaNex.Import.Common.Views
{
    /// <summary>
    /// Interactions for MaterialPreferencesView.xaml.
    /// </summary>
    public partial class MaterialPreferencesView
    {
        /// <summary>
        /// Set only by the cache-manager constructor; with the parameterless constructor it stays
        /// null and Items stays empty.
        /// </summary>
        private readonly IMaterialPreferenceCacheManager _cacheManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialPreferencesView"/> class.
        /// </summary>
        public MaterialPreferencesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialPreferencesView"/> class.
        /// </summary>
        public MaterialPreferencesView(IMaterialPreferenceCacheManager cacheManager)
            : this()
        {
            _cacheManager = cacheManager;
            // The same manager instance is handed to every view model, so all entries share one
            // cache store.
            foreach (MaterialPreferenceCache materialPreferenceCache in _cacheManager.LoadAllCaches())
            {
                var wpInfo = SylaNex.DentalObjects.Utils.WorkParamsInfoHelper.FromUriString(materialPreferenceCache.WorkParamsUri);

                if (cacheManager.IsAbutmentMaterialImport)
                {
                    ViewModels.MaterialPreferenceCacheViewModelBase cacheVm = new ViewModels.AbutmentMaterialPreferenceCacheViewModel(materialPreferenceCache, wpInfo, cacheManager);
                    cacheVm.RequestDelete += vm_RequestDelete;
                    Items.Add(cacheVm);
                }
                else
                {
                    ViewModels.MaterialPreferenceCacheViewModelBase cacheVm = new ViewModels.TreatmentMaterialPreferenceCacheViewModel(materialPreferenceCache, wpInfo, cacheManager);
                    cacheVm.RequestDelete += vm_RequestDelete;
                    Items.Add(cacheVm);
                }                
            }

            // Binding to the view itself lets the XAML reach Items and the view's own members.
            this.DataContext = this;
        }

        /// <summary>
        /// Raised when the user choses to go back to the selection of treatment materials
        /// </summary>
        public event Action<FrameworkElement> Closing;

        /// <summary>
        ///  Gets the view models of all stored material preference caches.
        /// </summary>
        public ObservableCollection<ViewModels.MaterialPreferenceCacheViewModelBase> Items { get; } = new ObservableCollection<ViewModels.MaterialPreferenceCacheViewModelBase>();

        /// <summary>
        /// Removal order matters: the cache is removed from the manager before the view model is
        /// cleaned up, and a failed removal leaves the entry visible and untouched.
        /// </summary>
        private void vm_RequestDelete(ViewModels.MaterialPreferenceCacheViewModelBase cacheViewModel)
        {
            if (_cacheManager.Remove(cacheViewModel.Cache))
            {
                cacheViewModel.Cleanup();
                this.Items.Remove(cacheViewModel);
            }
        }

        private void bBack_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no host has subscribed to Closing.
            this.Closing?.Invoke(this);
        }

        private void DataGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Moves the outer scroll viewer by the wheel delta, e.g. a delta of 120 at offset 300
            // gives offset 180, so scrolling over the grid still scrolls the whole list.
            ItemsControlScrollViewer.ScrollToVerticalOffset(ItemsControlScrollViewer.ContentVerticalOffset - e.Delta);
        }
    }
}
