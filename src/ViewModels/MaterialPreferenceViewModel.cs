/*
 * Wraps one mapping for display and points back to the cache view model that owns it. The label
 * and the image are derived from the mapping each time they are read. Nothing here watches the
 * mapping, so whoever changes it must call NotifyAboutChange to make bindings read the derived
 * values again.
 */
using System.Windows.Media;
using SylaNex.Import.Common.Model.Preferences;
using GalaSoft.MvvmLight;
using SylaNex.Base.WorkParameters.Model.Materials;

namespace SylaNex.Import.Common.ViewModels;

public class MaterialPreferenceViewModel : ViewModelBase
{
    public MaterialPreferenceViewModel(MaterialPreference model, MaterialPreferenceCacheViewModelBase parent)
    {
        Model = model;
        Parent = parent;
    }

    public MaterialPreference Model { get; }

    /// <summary>
    /// Reference to the data type view model containing this preference.
    /// </summary>
    public MaterialPreferenceCacheViewModelBase Parent { get; }

    public string GroupId => Parent.Cache.Id;

    /// <summary>
    /// A stored display name wins, and the target name is translated only when that display name is
    /// null.
    /// </summary>
    public string TargetNameTranslated => this.Model.TargetDisplayName ?? Material.Translate(Model.TargetName);


    public bool UseImage => !string.IsNullOrEmpty(this.Model.TargetMaterialImage);

    public ImageSource Image
    {
        get
        {
            // The base64 image is decoded again on every read, and an empty value gives no image.
            if (string.IsNullOrEmpty(this.Model.TargetMaterialImage))
                return null;
            return new MaterialImage
            {
                Name = Model.TargetMaterialImageName,
                Base64Content = this.Model.TargetMaterialImage
            }.GetDecodedBase64ContentAsBitmapImage();
        }
    }

    public void NotifyAboutChange()
    {
        RaisePropertyChanged(() => Model);
        RaisePropertyChanged(() => TargetNameTranslated);
        RaisePropertyChanged(() => UseImage);
        RaisePropertyChanged(() => Image);
    }
}
