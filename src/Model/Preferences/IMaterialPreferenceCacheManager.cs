using SylaNex.DataAccess.Model;

namespace SylaNex.Import.Common.Model.Preferences;

/// <summary>
/// Represents a cache of available <see cref="MaterialPreferenceCache"/>s given a collection of <see
/// cref="WorkParamsInfo"/> objects.
/// </summary>
public interface IMaterialPreferenceCacheManager
{
    /// <summary>
    /// When true, MaterialPreferenceCacheManager creates new caches without a required material
    /// filter.
    /// </summary>
    bool IsAbutmentMaterialImport { get; }

    /// <summary>
    /// Reload all <see cref="MaterialPreferenceCache"/>s.
    /// </summary>
    IReadOnlyCollection<MaterialPreferenceCache> LoadAllCaches();

    /// <summary>
    /// Gets (or if not present, loads or creates) a new <see cref="MaterialPreferenceCache"/> for a given <see cref="WorkParamsInfo"/>.
    /// </summary>
    /// <param name="workParamsInfo">A <see cref="WorkParamsInfo"/> object.</param>
    /// <returns></returns>
    MaterialPreferenceCache GetForWorkParamsInfo(WorkParamsInfo workParamsInfo);

    /// <summary>
    /// Store a given <see cref="MaterialPreferenceCache"/> in the cache and, if possible, persist to the disk.
    /// </summary>
    /// <param name="cache">An existing object.</param>
    void Persist(MaterialPreferenceCache cache);

    /// <summary>
    /// Remove and delete a given <see cref="MaterialPreferenceCache"/>.
    /// </summary>
    /// <param name="cache">An existing object.</param>
    /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
    bool Remove(MaterialPreferenceCache cache);
}
