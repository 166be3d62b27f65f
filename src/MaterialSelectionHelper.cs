/*
 * Shows a modal material-selection dialog for a construction container and returns the view itself
 * as the selection result. The layout helper is built once from the work parameter info in the
 * constructor, and each view created here gets both of them.
 */
using System.Windows;
using SylaNex.DataAccess.Model;
using SylaNex.DentalObjects.Utils;
using SylaNex.Import.Common.Model.Constructions;
using SylaNex.Import.Common.Views;

namespace SylaNex.Import.Common
{
    public class MaterialSelectionHelper : IMaterialSelectionHelper
    {
        private readonly WorkParamsInfo _workParamsInfo;
        private readonly MaterialLayoutHelper _layoutHelper;

        public MaterialSelectionHelper(WorkParamsInfo workParamsInfo)
        {
            _workParamsInfo = workParamsInfo;
            _layoutHelper = new(_workParamsInfo);
        }

        public IMaterialSelection SelectMaterials(
            ConstructionContainer container,
            bool isMaterialFilterSelectionRequired,
            string preferredMaterialFilter,
            string dialogTitle)
        {
            var view = new MaterialSelectionView(
                container,
                _workParamsInfo,
                _layoutHelper,
                isMaterialFilterSelectionRequired,
                preferredMaterialFilter);

            var window = UI.CreateOrActivateToolWindow(view, dialogTitle);
            // When no window comes back, the result is null, the same as for a cancelled dialog.
            if (window is null)
            {
                return null;
            }

            // The dialog is owned by the application's main window and centred on the screen
            // before it is shown.
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Blocks until the dialog closes. The view then holds the chosen materials; a dialog
            // closed without OK gives null.
            window.ShowDialog();
            return ((IMaterialSelection)view).IsSelectionDone ? view : null;
        }
    }
}
