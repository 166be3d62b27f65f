using System.IO;
using System.Xml.Serialization;

using DentalConfig;
using DentalConfig.Utils;

using SylaNex.DataAccess.Model;
using DentalObjectsUtils = SylaNex.DentalObjects.Utils.Utils;

namespace SylaNex.Import.Common.Model.Preferences;

/// <summary>
/// A basic <see cref="MaterialPreferenceCacheManager"/> that can search and store <see cref="MaterialPreferenceCache"/> objects
/// in the specified directory (<paramref name="baseDirectory"/>) To avoid conflicts with concurrent import applications such as for
/// Straumann_ATOS, each <see cref="MaterialPreferenceCacheManager"/> is specific to the currently loaded data source (see 
/// <see cref="ImportSource"/>). To allow global (independently of a loaded Workparams-Config), however, <see cref="MaterialPreferenceCacheManager"/>
/// objects can be created in any SylaNex.Import application or independently in any other program yet for the same data source only.
/// </summary>
public class MaterialPreferenceCacheManager
    : IMaterialPreferenceCacheManager
{
    /// <summary>
    /// A <see cref="MaterialPreferenceCacheManager"/> for a particular <see cref="TSettings"/>.
    /// </summary>
    public static class For<TSettings>
        where TSettings : IImportSettings
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each TSettings type
        /// gets one manager. It is built on first access, in the folder that holds the current
        /// import settings file.
        /// </summary>
        private static readonly Lazy<MaterialPreferenceCacheManager> _instance = new(() => new MaterialPreferenceCacheManager(Directory.GetParent(ApplicationPaths.CurrentImportSettingsPath)!.FullName,
            TSettings.ImportId,
            TSettings.ForceUseDefaultMaterialFilter,
            TSettings.IsAbutmentMaterialImport));

        /// <summary>
        /// Returns a static material preference cache manager which is bound to the default path.
        /// </summary>
        public static IMaterialPreferenceCacheManager Instance => _instance.Value;
    }

    public bool IsAbutmentMaterialImport { get; }
    private readonly string _baseDirectory;
    private readonly string _cacheFilenamePrefix;
    private readonly bool _forceUseDefaultMaterialFilter;
    /// <summary>
    /// GetForWorkParamsInfo keys entries by the WorkParams HistoryId, while Persist and
    /// LoadAllCaches key them by cache.Id, so the two must be the same value for lookups to find
    /// persisted caches.
    /// </summary>
    private readonly Dictionary<string, MaterialPreferenceCache> _caches = [];
    /// <summary>
    /// Every access to the dictionary and to the cache files goes through this lock.
    /// </summary>
    private readonly object _locker = new();

    private MaterialPreferenceCacheManager(string baseDirectory, string cacheFilenamePrefix, bool forceUseDefaultMaterialFilter, bool isAbutmentMaterialImport) 
    {
        _baseDirectory = baseDirectory;
        _cacheFilenamePrefix = cacheFilenamePrefix;
        _forceUseDefaultMaterialFilter = forceUseDefaultMaterialFilter;
        IsAbutmentMaterialImport = isAbutmentMaterialImport;
    }

    /// <inheritdoc cref="IMaterialPreferenceCacheManager.GetForWorkParamsInfo(WorkParamsInfo)"/>
    public MaterialPreferenceCache GetForWorkParamsInfo(WorkParamsInfo workParamsInfo)
    {
        ArgumentNullException.ThrowIfNull(workParamsInfo, nameof(workParamsInfo));
        var workParamsId = workParamsInfo.HistoryId;

        lock (_locker)
        {
            MaterialPreferenceCache? cache = null;
            // The file is read, or a new cache built, only on the first request for an ID. Later
            // calls return the same in-memory instance, even if the file changes on disk.
            if (!_caches.TryGetValue(workParamsId, out cache))
            {
                // For example, ImportId "Foo" and HistoryId "123" give
                // "Foo-MaterialPreferences.123.xml". Persist and LoadAllCaches use the same
                // pattern.
                var filePath = Path.Join(_baseDirectory, $"{_cacheFilenamePrefix}-MaterialPreferences.{workParamsId}.xml");
                if (File.Exists(filePath))
                {
                    var xmlResult = XmlHelper.DeserializeFromXml<MaterialPreferenceCache>(filePath);
                    if (xmlResult.Success)
                    {
                        cache = xmlResult.Result!;
                        cache.FileName = filePath; // might be incorrect if the app was reinstalled on a different disk or to a different directory
                    }
                }
                if (cache is null)
                {
                    // Without a file, or when it fails to deserialize, a new cache is built. It
                    // requires a material filter unless this import handles abutment materials. It
                    // is only held in memory until Persist is called, which replaces the file.
                    cache = new MaterialPreferenceCache { WorkParamsUri = workParamsInfo.ToUriString(), IsMaterialFilterRequired = !IsAbutmentMaterialImport };
                }
                _caches.Add(workParamsId, cache!);

                // The default filter is applied only when no filter is preferred yet, and only in
                // memory; it reaches the disk with the next Persist.
                if (_forceUseDefaultMaterialFilter
                    && !(cache!.PreferredMaterialFilterSpecified))
                {
                    SetDefaultMaterialFilterAsPreferred(workParamsInfo, cache!);
                }
            }

            return cache!;
        }
    }

    /// <inheritdoc cref="IMaterialPreferenceCacheManager.Persist(MaterialPreferenceCache)"/>
    public void Persist(MaterialPreferenceCache cache)
    {
        ArgumentNullException.ThrowIfNull(cache, nameof(cache));

        lock (_locker)
        {
            if (!Directory.Exists(_baseDirectory))
            {
                // Creating the directory is retried. If it still fails, the cache is neither
                // written nor stored in memory.
                if (!DelegateHelper.ExecuteActionUntilCompleteOrTriesExceeded(() => { Directory.CreateDirectory(_baseDirectory); }, description: "Persist-MakeDir").Success)
                {
                    return;
                }
            }

            var fileName = Path.Join(_baseDirectory, $"{_cacheFilenamePrefix}-MaterialPreferences.{cache.Id}.xml");
            // The in-memory entry is replaced only after the file was written; on failure the
            // previous entry stays.
            if (DelegateHelper.ExecuteActionUntilCompleteOrTriesExceeded(() => XmlHelper.SerializeToXml(fileName, cache), description: "Persist").Success)
            {
                cache.FileName = fileName;
                _caches[cache.Id] = cache;
            }
        }
    }

    /// <inheritdoc cref="IMaterialPreferenceCacheManager.LoadAllCaches"/>
    public IReadOnlyCollection<MaterialPreferenceCache> LoadAllCaches()
    {
        lock (_locker)
        {
            // Clearing first drops caches handed out earlier that were never persisted. Files that
            // fail to deserialize are skipped.
            _caches.Clear();
            if (Directory.Exists(_baseDirectory))
            {
                foreach (var cacheFileName in Directory.GetFiles(_baseDirectory, $"{_cacheFilenamePrefix}-MaterialPreferences.*.xml"))
                {
                    var result = XmlHelper.DeserializeFromXml<MaterialPreferenceCache>(cacheFileName);
                    if (result.Success)
                    {
                        var cache = result.Result!;
                        cache.FileName = cacheFileName;
                        // Add throws if two files deserialize to the same Id.
                        _caches.Add(cache.Id, cache);
                    }
                }
            }

            // A copy, so later loads and persists don't change what the caller enumerates.
            return _caches.Values.ToList();
        }
    }

    /// <inheritdoc cref="IMaterialPreferenceCacheManager.Remove(MaterialPreferenceCache)"/>
    public bool Remove(MaterialPreferenceCache cache)
    {
        ArgumentNullException.ThrowIfNull(cache, nameof(cache));

        lock (_locker)
        {
            try
            {
                // FileName is set when a cache is read from disk or persisted.
                var filename = cache.FileName;
                if (File.Exists(filename)
                    && DelegateHelper.ExecuteActionUntilCompleteOrTriesExceeded(() => File.Delete(filename), description: "Delete").Success)
                {
                    _caches.Remove(cache.Id);
                    return true; 
                }
            }
            catch { }

            // Reached when the file is missing, the deletion fails after its retries, or any
            // exception occurs.
            return false;
        }
    }

    private void SetDefaultMaterialFilterAsPreferred(WorkParamsInfo wpInfo, MaterialPreferenceCache cache)
    {
        // If the WPC has no material filter definition or no default filter, the cache is left
        // unchanged.
        var result = DentalObjectsUtils.GetMaterialFilter(wpInfo);
        if (result.Success
            && result.Result is { } materialFilterDefinition
            && materialFilterDefinition.DefaultFilter is { } materialFilter)
        {
            cache.PreferredMaterialFilter = materialFilter.Keyword;
        }
    }
}
