/*
 * Backs the filter selection dialog. It lists the filters the user may choose and preselects the
 * one matching the current keyword. It then hands the chosen filter to the parent on confirm, or
 * reports a cancel. Confirm stays disabled while nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SylaNex.DentalObjects;
using SylaNex.Import.Common.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace SylaNex.Import.Common.ViewModels
{
  public class MaterialFilterWriteViewModel : MaterialFilterBaseViewModel
  {
    private MaterialFilter _selectedFilter;


    public MaterialFilterWriteViewModel(MaterialFilterDefinition filterDefinition, string currentFilterKeyword, MaterialPreferenceCacheViewModelBase parent)
      : base(parent)
    {
      this.CurrentMaterialFilterKeyword = currentFilterKeyword;

      // Filters not enabled for user selection are dropped, so a keyword naming such a filter
      // leaves nothing preselected.
      this.Filters = filterDefinition.MaterialFilterList.Where(f => f.IsEnabledForUserSelection).ToList();
      // Example: if keyword "X" matches no enabled filter, SelectedFilter stays null and Confirm
      // starts disabled.
      this.SelectedFilter = this.Filters.FirstOrDefault(f => f.Keyword == currentFilterKeyword);

      ConfirmCommand = new RelayCommand(ExecuteConfirm, CanExecuteConfirm);
      CancelCommand = new RelayCommand(ExecuteCancel);
    }


    public IReadOnlyCollection<MaterialFilter> Filters { get; private set; }

    public MaterialFilter SelectedFilter
    {
      get { return _selectedFilter; }
      // Set raises PropertyChanged only when the value actually changes.
      // The constructor sets it before ConfirmCommand exists.
      set
      {
        // A changed selection makes the view re-query CanExecuteConfirm.
        if (Set(() => SelectedFilter, ref _selectedFilter, value))
        {
          ((RelayCommand)ConfirmCommand)?.RaiseCanExecuteChanged();
        }
      }
    }

    public ICommand ConfirmCommand { get; private set;}

    public ICommand CancelCommand { get; private set;}


    private void ExecuteConfirm()
    {
      // The parent receives the filter object itself, not its keyword.
      Parent.ApplyMaterialFilterSelection(this.SelectedFilter);
    }

    private bool CanExecuteConfirm()
    {
      return this.SelectedFilter != null;
    }

    private void ExecuteCancel()
    {
      Parent.CancelMaterialFilterSelection();
    }
  }
}
