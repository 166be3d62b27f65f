namespace SylaNex.Import.Common
{
    /// <summary>
    /// Type of path. Used by plugin for select the project path with <see cref="GeneralPluginWindow.OpenFolderDialog"/>
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// The path type is unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Network share type
        /// </summary>
        NetworkShare = 1,

        /// <summary>
        /// Mapped drive type
        /// </summary>
        MappedDrive = 2,

        /// <summary>
        /// Local drive type
        /// </summary>
        LocalDrive = 3,
    }
}
