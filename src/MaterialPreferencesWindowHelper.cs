/*
 * Swaps a user control's content for a material preferences view for a while, then restores it
 * when that view closes. The current content is saved first, together with the hosting tool
 * window's title and close-button flag. While the view is shown, the close button is hidden and
 * the title is set to a translated key. The local Closing handler puts all of them back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DentalConfig;
using SylaNex.Import.Common.Model.Preferences;
using SylaNex.Import.Common.Views;
using DentalGUIHelper;

namespace SylaNex.Import.Common
{
    public class MaterialPreferencesWindowHelper
    {
        public static void OpenMaterialPreferencesWindow<TImportSettings>(UserControl parent, string windowTitleKey)
            where TImportSettings : IImportSettings
        {
            // Nothing opens unless the current content is a FrameworkElement, since that element
            // is needed both to restore the content and to size the view.
            if (parent.Content is not FrameworkElement backUpContent)
            {
                return;
            }

            var window = Window.GetWindow(backUpContent) as DentalToolWindowBase;
            var backup = new
            {
                Window = window,
                Content = backUpContent,
                Title = window?.Title,
                ShowCloseButton = window?.ShowCloseButton
            };
            
            if (window is not null)
            {
                window.ShowCloseButton = false;
                window.Title = ConfigBase.Translation[windowTitleKey];
            }
            
            var view = new MaterialPreferencesView(MaterialPreferenceCacheManager.For<TImportSettings>.Instance);
            
            // The parent's expander style is registered under the Expander type key, so the
            // expanders inside the view pick it up as their implicit style.
            var expanderStyle = parent.FindResource("DefaultExpanderStyle");
            view.Resources.Add(typeof(Expander), expanderStyle);
            view.Width = backUpContent.ActualWidth;
            view.Height = backUpContent.ActualHeight;
            
            // The handler detaches itself, so it runs once per opening.
            view.Closing += Closing;
            
            parent.Content = view;

            
            void Closing(FrameworkElement element)
            {
                parent.Content = backup.Content;

                if (backup.Window is not null)
                {
                    window.Title = backup.Title;
                    window.ShowCloseButton = backup.ShowCloseButton.Value;
                }
                view.Closing -= Closing;
            }
        }
    }
}
