namespace SylaNex.Import.Common
{
    /// <summary>
    /// The different possibilities when reading new project brings up a result
    /// </summary>
    public enum ImportState
    {
        /// <summary>
        /// The project successfully imported
        /// </summary>
        Success = 0,

        /// <summary>
        /// Project imported but the overwriting project needs to be overwritten
        /// </summary>
        OverwriteConfirmationRequired = 1,

        /// <summary>
        /// Project imported but there was problem with image or thumbnail transfer
        /// </summary>
        DataTransferIncomplete = 2,

        /// <summary>
        /// Project read but it clashes with an existing one and the user must resolve the conflict
        /// before it is used. Keep the explicit value, since states may be compared as integers.
        /// </summary>
        ConflictResolvingRequired = 3,

        /// <summary>
        /// Proect imported but there was some errors eg. Invalid extension
        /// </summary>
        Error = 4,
    }
}
