// Plain stand-in for the host program's DentalGUIHelper library: the host's tool window.
using System.Windows;

namespace DentalGUIHelper
{
    /// <summary>
    /// A tool window of the host program.
    /// </summary>
    public class DentalToolWindowBase : Window
    {
        public bool ShowCloseButton { get; set; } = true;
    }
}
