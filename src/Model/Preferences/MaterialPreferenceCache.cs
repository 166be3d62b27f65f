/*
 * Keeps the mappings from imported materials to target materials for one set of work parameters,
 * along with a preferred material filter. Setting WorkParamsUri looks up descriptor metadata, and
 * Id, Image and Description read that metadata by its concrete type. Lookups, updates and removals
 * all match ImportId ignoring case, and each one holds a lock on the mapping list while it scans
 * it.
 */
using SylaNex.DentalObjects.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using DentalConfig;

namespace SylaNex.Import.Common.Model.Preferences;

public class MaterialPreferenceCache
{
    private string _workParamsUri;
    private WorkParamsDescriptorMeta _meta;

    public string WorkParamsUri
    {
        get { return _workParamsUri; }
        set
        {
            _workParamsUri = value;
            // Each assignment derives the metadata again, so Id, Image and Description reflect the
            // URI that was set most recently.
            _meta = WorkParamsInfoHelper.GetWorkParamsInfoHistoryId(value);
        }
    }

    [XmlIgnore]
    public string Id => _meta.HistoryId;

    public string PreferredMaterialFilter { get; set; }
    /// <summary>
    /// XmlSerializer checks a public bool named after the property plus "Specified" and leaves the
    /// value out when it is false, so a null or empty filter is not written.
    /// </summary>
    public bool PreferredMaterialFilterSpecified => !string.IsNullOrEmpty(PreferredMaterialFilter);

    /// <summary>
    /// This starts as true, so a cache that never sets it requires a filter when a mapping is
    /// edited.
    /// </summary>
    public bool IsMaterialFilterRequired { get; set; } = true;


    /// <summary>
    /// The icon is chosen by the concrete metadata type, and any other type gives no image.
    /// </summary>
    public ImageSource Image =>
        _meta switch
        {
            WorkPamsDescriptorLocalMeta => ConfigBase.Icon["MaterialConfigLocal_16x16"],
            WorkParamsDescriptorTelleVexMeta => ConfigBase.Icon["MaterialConfigTellevex_16x16"],
            _ => null
        };

    public bool ContainsUserConfiguration
    {
        get
        {
            // This turns false once the last mapping is removed and no preferred filter is set,
            // and the cache view model then asks for the whole cache to be deleted.
            return PreferredMaterialFilterSpecified || (_preferences != null && _preferences.Count > 0);
        }
    }

    /// <summary>
    /// For the remote kind this falls back from Description to Username to Id, so a remote entry
    /// with no description but a username shows the username.
    /// </summary>
    public string Description =>
        this._meta switch
        {
            WorkPamsDescriptorLocalMeta metaLocal => metaLocal.Description,
            WorkParamsDescriptorTelleVexMeta metaRemote => metaRemote.Description ?? metaRemote.Username ?? Id,
            _ => "ERROR_FKASDOF"
        };
    [XmlIgnore]
    public string FileName { get; set; }

    private List<MaterialPreference> _preferences = [];

    public List<MaterialPreference> MaterialPreferenceList
    {
        get { return _preferences; }
        // A null assignment is replaced by an empty list, so the methods below can lock and scan
        // the list without a null check.
        set { _preferences = value ?? []; }
    }

    /// <summary>
    /// Gets the target material to which the specified regardless of work parameters.
    /// </summary>
    /// <param name="importedMaterialId">The imported material.</param>
    public string GetTargetMaterial(string importedMaterialId)
    {
        lock (_preferences)
        {
            // The comparison ignores case, so "ABC" finds an entry stored as "abc". If several
            // entries match, the first wins, and an unknown id returns null.
            MaterialPreference item = _preferences.FirstOrDefault(i => string.Equals(i.ImportId, importedMaterialId, StringComparison.InvariantCultureIgnoreCase));
            return item?.TargetName;
        }
    }

    /// <summary>
    /// Adds or updates a material mapping.
    /// </summary>
    /// <param name="importedId">The imported identifier.</param>
    /// <param name="importedName">Name of the imported.</param>
    /// <param name="materialFilter">The material filter.</param>
    /// <param name="targetName">Name of the target.</param>
    /// <param name="targetDisplayName">Display name of the target.</param>
    /// <param name="base64Image">The base64 image.</param>
    /// <param name="base64ImageName">Name of the base64 image.</param>
    public void AddOrUpdateMaterialPreference(string importedId, string importedName, string materialFilter, string targetName, string targetDisplayName, string base64Image, string base64ImageName)
    {
        lock (_preferences)
        {
            MaterialPreference match = _preferences.FirstOrDefault(i => string.Equals(i.ImportId, importedId, StringComparison.InvariantCultureIgnoreCase));
            // A new entry is added only when no id matches ignoring case. Otherwise every field
            // except ImportId is overwritten in place, so the stored id keeps its original
            // spelling.
            if (match == null)
                _preferences.Add(new MaterialPreference
                {
                    ImportId = importedId,
                    ImportName = importedName,
                    TargetName = targetName,
                    TargetDisplayName = targetDisplayName,
                    TargetMaterialImage = base64Image,
                    TargetMaterialImageName = base64ImageName,
                    MaterialFilter = materialFilter
                });
            else
            {
                match.ImportName = importedName;
                match.TargetName = targetName;
                match.TargetDisplayName = targetDisplayName;
                match.TargetMaterialImage = base64Image;
                match.TargetMaterialImageName = base64ImageName;
                match.MaterialFilter = materialFilter;
            }
        }
    }

    /// <summary>
    /// Removes the specified material mapping.
    /// </summary>
    /// <param name="matPref">The material mapping.</param>
    public void Remove(MaterialPreference matPref)
    {
        // A null argument is ignored.
        if (matPref == null) return;
        // This removes every entry whose ImportId matches ignoring case, not only the instance
        // that was passed in.
        lock (_preferences)
            _preferences.RemoveAll(i => string.Equals(i.ImportId, matPref.ImportId, StringComparison.InvariantCultureIgnoreCase));
    }
}
