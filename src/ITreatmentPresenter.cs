using SylaNex.DataAccess.Model.Treatment;

namespace SylaNex.Import.Common
{
    /// <summary>
    /// Interface for the Treatment presenter
    /// </summary>
    public interface ITreatmentPresenter
    {
        /// <summary>
        /// Import a Treatment object
        /// </summary>
        bool SetTreatment(Treatment t);
    }
}
