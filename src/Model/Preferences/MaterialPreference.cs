using System.Xml.Serialization;

namespace SylaNex.Import.Common.Model.Preferences;

/// <summary>
/// One imported-to-target mapping, stored with XmlSerializer. The text values are written as
/// attributes.
/// </summary>
public class MaterialPreference
{
    /// <summary>
    /// Gets the import identifier.
    /// </summary>
    [XmlAttribute]
    public string ImportId { get; set; }

    /// <summary>
    /// Gets the import name.
    /// </summary>
    [XmlAttribute]
    public string ImportName { get; set; }

    /// <summary>
    /// Gets the target name.
    /// </summary>
    [XmlAttribute]
    public string TargetName { get; set; }

    /// <summary>
    /// Gets the material filter.
    /// </summary>
    [XmlAttribute]
    public string MaterialFilter { get; set; }

    [XmlAttribute]
    public string TargetDisplayName { get; set; }
    /// <summary>
    /// Per the XmlSerializer Specified convention, the display name is written only when non-empty.
    /// </summary>
    public bool TargetDisplayNameSpecified => !string.IsNullOrEmpty(TargetDisplayName);

    public string TargetMaterialImage { get; set; }
    public string TargetMaterialImageName { get; set; }
    /// <summary>
    /// Image and image name are likewise written only when non-empty.
    /// </summary>
    public bool TargetMaterialImageSpecified => !string.IsNullOrEmpty(TargetMaterialImage);
    public bool TargetMaterialImageNameSpecified => !string.IsNullOrEmpty(TargetMaterialImageName);

}
