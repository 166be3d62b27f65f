namespace SylaNex.Import.Common
{
    /// <summary>
    /// The state of a project
    /// </summary>
    public enum ProjectState
    {
        /// <summary>
        /// The project state is undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The project is a new one
        /// </summary>
        New = 1,

        /// <summary>
        /// The project is already imported, now it is updated with a new one
        /// </summary>
        Updated = 2,
    }
}
