/*
 * Shows the filter preferred for a cache entry and forwards edit and clear requests to the parent,
 * which does the work. It keeps no filter state beyond the keyword and definition it was built
 * with.
 */
using System.Windows.Input;
using SylaNex.DentalObjects;
using SylaNex.Import.Common.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace SylaNex.Import.Common.ViewModels
{
  public class MaterialFilterReadViewModel : MaterialFilterBaseViewModel
  {
    private MaterialFilterDefinition _materialFilterDefinition;


    /// <summary>
    /// The parent cache view model is passed as the filter selector. filterId becomes the displayed
    /// keyword, and a null definition makes IsEditPossible false.
    /// </summary>
    public MaterialFilterReadViewModel(string filterId, MaterialPreferenceCacheViewModelBase parent, MaterialFilterDefinition materialFilterDefinition)
      : base(parent)
    {
      this.CurrentMaterialFilterKeyword = filterId;
      _materialFilterDefinition = materialFilterDefinition;

      this.EditCommand = new RelayCommand(ExecuteEdit);
      this.ClearCommand = new RelayCommand(ExecuteClear);
    }


    public ICommand EditCommand { get; private set; }

    public ICommand ClearCommand { get; private set; }


    /// <summary>
    /// Both a null and an empty keyword count as no filter set.
    /// </summary>
    public bool IsMaterialFilterSet
    {
      get { return !string.IsNullOrEmpty(this.CurrentMaterialFilterKeyword); }
    }

    public bool IsEditPossible
    {
      //Enable filter edit in case of a valid filter definition.
      get { return _materialFilterDefinition != null; } 
    }


    private void ExecuteEdit()
    {
      this.Parent.ShowMaterialFilterSelection();
    }

    /// <summary>
    /// Clearing is left to the parent; the keyword here is not reset.
    /// </summary>
    private void ExecuteClear()
    {
      this.Parent.DeletePreferredMaterialFilter();
    }
  }
}
