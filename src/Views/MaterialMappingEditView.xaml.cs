using DentalConfig;
using SylaNex.Import.Common.ViewModels;
using System.Windows.Controls;

namespace SylaNex.Import.Common.Views
{
    /// <summary>
    /// Interactions for MaterialMappingEditView.xaml.
    /// </summary>
    public partial class MaterialMappingEditView : UserControl, IDentalToolWindowConfirmOrRequestClosing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialMappingEditView"/> class.
        /// </summary>
        /// <param name="viewModel"></param>
        public MaterialMappingEditView(MaterialMappingEditViewModel viewModel)
        {
            // The handler below captures this view, so the view model keeps it reachable for as
            // long as the view model lives.
            InitializeComponent();

            // Since this class is used as a Dlg within the dental window class then we must make sure that we can close it using a View Model command.
            viewModel.CloseRequested += (sender, args) =>
            {
                // The host window closes the dialog only through RequestClosing, and
                // ConfirmClosing never vetoes it.
                this.RequestClosing?.Invoke(this);
            };

            this.DataContext = viewModel;
        }

        /// <inheritdoc/>
        public bool ConfirmClosing() => true;

        /// <inheritdoc/>
        public event RequestClosingEvent RequestClosing;
    }
}
