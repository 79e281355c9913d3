using System.ComponentModel;
using System.Windows;

namespace QuadaVan.Common.UI
{
    /// <summary>
    /// Restores the window size and position from a file and stores them when the window closes.
    /// Use:
    ///new ConfigurabelWindowSettingsAutomatic(this,"AppResource\\UserConfig\\FilterDefinitions.xml");
    /// </summary>
    public class ConfigurabelWindowSettingsAutomatic : ConfigurableWindowSettings
    {
        private Window _window = null;
        private string _fileName = null;
        /// <summary>
        /// static on event.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="fileName"></param>
        public static void BindWindowSettingsToFile(Window window, string fileName)
        {
            // The instance stays alive through the Closing handler it attaches to the window, so
            // the created object need not be kept.
            new ConfigurabelWindowSettingsAutomatic(window, fileName);
        }
        public ConfigurabelWindowSettingsAutomatic(Window window, string fileName)
        {
            // A null window leaves the object inert: no settings are read and no handler is
            // attached.
            if (window != null)
            {
                _fileName = fileName;
                _window = window;
                ConfigurableWindowSettings cws = ConfigurableWindowSettings.Get(_fileName);
                // Get returns null when reading fails, so the window keeps its default size and
                // position.
                if (cws != null)
                {
                    cws.ApplySettings(_window);
                }
                _window.Closing += new CancelEventHandler(form_Closing);
            }
        }
        /// <summary>
        /// on event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void form_Closing(object sender, CancelEventArgs e)
        {
            // Save errors are swallowed so they cannot stop the window from closing.
            try
            {
                if (_window != null)
                {
                    new ConfigurableWindowSettings
                    {
                        WindowSize = new System.Windows.Size(_window.Width, _window.Height),
                        WindowLocation = new Point(_window.Left, _window.Top)
                    }.Pesisit(_fileName);
                }
            }
            catch
            {
                //SilentException
            }
        }
    }
}
