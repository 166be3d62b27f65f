// Plain stand-in for the host program's DentalConfig library (settings, translations, icons, paths and the
// small XML, retry and screen helpers). It carries only the members that SylaNex.Import.Common uses.
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DentalConfig.Resources.Translation;
using DentalConfig.Theming;

namespace DentalConfig
{
    /// <summary>
    /// The host's translations and icons.
    /// </summary>
    public static class ConfigBase
    {
        private static IconProvider _icon;

        public static TranslationProvider Translation { get; } = new();

        /// <summary>
        /// Made on first use, since its images need WPF.
        /// </summary>
        public static IconProvider Icon => _icon ??= new();
    }

    /// <summary>
    /// The host's application settings.
    /// </summary>
    public static class Config
    {
        public static ApplicationSettings ApplicationSettings { get; } = new();
    }

    public class ApplicationSettings
    {
        public DentalNotation DentalNotation { get; set; } = DentalNotation.FDI;

        public MaterialSortOrder MaterialSortOrder { get; set; } = MaterialSortOrder.Alphabetical;
    }

    public enum DentalNotation
    {
        FDI,
        ADA
    }

    public enum MaterialSortOrder
    {
        Alphabetical,
        Custom
    }

    /// <summary>
    /// Converts tooth numbers between the ADA (universal, 1 to 32) and the FDI notation.
    /// </summary>
    public static class I18nProvider
    {
        /// <summary>
        /// Gives the FDI number of an ADA tooth number; throws for a number outside 1 to 32.
        /// </summary>
        public static int GetToothNumberFDI(int adaToothNumber)
        {
            ArgumentOutOfRangeException.ThrowIfLessThan(adaToothNumber, 1);
            ArgumentOutOfRangeException.ThrowIfGreaterThan(adaToothNumber, 32);
            var quadrant = (adaToothNumber - 1) / 8 + 1;
            var offset = (adaToothNumber - 1) % 8;
            // ADA runs from 18 to 11 and 21 to 28 above, then from 38 to 31 and 41 to 48 below.
            return quadrant * 10 + (quadrant % 2 == 1 ? 8 - offset : offset + 1);
        }

        /// <summary>
        /// Formats an FDI tooth number in the notation of <see cref="Config.ApplicationSettings"/>.
        /// </summary>
        public static string GetToothNumberForDisplay(int fdiToothNumber)
        {
            int quadrant = fdiToothNumber / 10, position = fdiToothNumber % 10;
            if (Config.ApplicationSettings.DentalNotation != DentalNotation.ADA
                || quadrant < 1 || quadrant > 4 || position < 1 || position > 8)
            {
                return fdiToothNumber.ToString();
            }

            return ((quadrant - 1) * 8 + (quadrant % 2 == 1 ? 9 - position : position)).ToString();
        }
    }

    public delegate void RequestClosingEvent(object sender);

    /// <summary>
    /// A tool window's content that asks its window to close.
    /// </summary>
    public interface IDentalToolWindowConfirmOrRequestClosing
    {
        bool ConfirmClosing();

        event RequestClosingEvent RequestClosing;
    }

    /// <summary>
    /// Applies the host's theming to a visual tree; the stand-in has no theming to apply.
    /// </summary>
    public static class VisualTreeConfigurator
    {
        public static void Walk(DependencyObject root)
        {
        }

        /// <summary>
        /// Marks an element that <see cref="Walk"/> leaves alone.
        /// </summary>
        public class IgnoreToken
        {
        }
    }

    /// <summary>
    /// The result of an operation that may fail.
    /// </summary>
    public class OpResult<T>
    {
        public OpResult(bool success, T result = default)
        {
            Success = success;
            Result = result;
        }

        public bool Success { get; }

        public T Result { get; }
    }

    public static class SolverenMessageBox
    {
        public static MessageBoxResult Show(string text, string caption) => MessageBox.Show(text, caption);
    }

    public static class ApplicationPaths
    {
        /// <summary>
        /// The import settings file of the running import application.
        /// </summary>
        public static string CurrentImportSettingsPath { get; set; } = Path.Join(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SylaNex", "Import", "ImportSettings.xml");
    }
}

namespace DentalConfig.Resources.Translation
{
    /// <summary>
    /// The registered texts by key; a key without a text stands for itself.
    /// </summary>
    public class TranslationProvider
    {
        public Dictionary<string, string> Texts { get; } = [];

        public string this[string key] => Texts.TryGetValue(key, out var text) ? text : key;

        public string GetBestTranslationOrLast(params string[] keys) =>
            keys.Select(key => Texts.GetValueOrDefault(key)).FirstOrDefault(text => text is not null) ?? keys[^1];

        public bool TryTranslate(string key, ref string text)
        {
            if (!Texts.TryGetValue(key, out var translated))
            {
                return false;
            }

            text = translated;
            return true;
        }

        public string StringFormat(string key, params object[] args) => string.Format(this[key], args);
    }
}

namespace DentalConfig.Theming
{
    /// <summary>
    /// The registered icons by key; none by default.
    /// </summary>
    public class IconProvider
    {
        public Dictionary<string, ImageSource> Icons { get; } = [];

        public ImageSource this[string key] => Icons.GetValueOrDefault(key);

        public bool ContainsIconForIndex(string key) => Icons.ContainsKey(key);
    }
}

namespace DentalConfig.Utils
{
    public static class XmlHelper
    {
        public static OpResult<T> DeserializeFromXml<T>(string filePath)
        {
            try
            {
                using var stream = File.OpenRead(filePath);
                return new(true, (T)new XmlSerializer(typeof(T)).Deserialize(stream));
            }
            catch (Exception e)
            {
                Trace.TraceWarning($"Reading {filePath} failed: {e.Message}");
                return new(false);
            }
        }

        /// <summary>
        /// Throws where the file can't be written, so that a retry sees the failure.
        /// </summary>
        public static void SerializeToXml<T>(string filePath, T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using var stream = File.Create(filePath);
            serializer.Serialize(stream, value);
        }
    }

    public static class DelegateHelper
    {
        /// <summary>
        /// Runs the action, and again after a short pause while it throws, up to <paramref name="tries"/> times.
        /// </summary>
        public static OpResult<bool> ExecuteActionUntilCompleteOrTriesExceeded(Action action, int tries = 3, int pauseMilliseconds = 50, string description = null)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return new(true, true);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning($"{description}: try {attempt} of {tries} failed: {e.Message}");
                    if (attempt >= tries)
                    {
                        return new(false, false);
                    }
                    Thread.Sleep(pauseMilliseconds);
                }
            }
        }
    }

    public static class SolverenSystemHelper
    {
        public static void GetDPISettingsForWindow(out double dpiX, out double dpiY, Window window)
        {
            var dpi = VisualTreeHelper.GetDpi(window);
            dpiX = dpi.PixelsPerInchX;
            dpiY = dpi.PixelsPerInchY;
        }
    }

    /// <summary>
    /// The screen of a window; the stand-in knows the primary screen's work area only.
    /// </summary>
    public class WPFScreen
    {
        private WPFScreen(Rect workingArea)
        {
            WorkingArea = workingArea;
        }

        /// <summary>
        /// The work area in pixels.
        /// </summary>
        public Rect WorkingArea { get; }

        public static WPFScreen GetScreenFrom(Window window)
        {
            var dpi = VisualTreeHelper.GetDpi(window);
            var area = SystemParameters.WorkArea;
            return new(new Rect(area.X * dpi.DpiScaleX, area.Y * dpi.DpiScaleY, area.Width * dpi.DpiScaleX, area.Height * dpi.DpiScaleY));
        }
    }
}
