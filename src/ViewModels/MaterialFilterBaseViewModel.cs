/*
 * Common base for the read and write filter view models. It holds the parent selector that carries
 * out filter actions and the current filter keyword.
 */
using SylaNex.Import.Common.ViewModels;

namespace SylaNex.Import.Common.ViewModels
{
  public abstract class MaterialFilterBaseViewModel : GalaSoft.MvvmLight.ViewModelBase
  {
    protected IMaterialFilterSelector Parent { get; private set; }


    public MaterialFilterBaseViewModel(IMaterialFilterSelector parent)
    {
      this.Parent = parent;
    }


    public string CurrentMaterialFilterKeyword { get; set; }
  }
}
