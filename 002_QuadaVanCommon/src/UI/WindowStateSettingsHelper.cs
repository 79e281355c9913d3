/*
 * Persists a WPF window's size and position in an XML file repository, restoring them on attach
 * and saving them on close. SetWindowStatePersister resolves a file name through ApplicationData,
 * builds the repository with ConstructRepository, and attaches a helper to the window. The helper
 * keeps the window and repository, applies saved settings at once, and subscribes form_Closing,
 * which saves a fresh WindowStateSettings. Load and save failures are swallowed, so a missing file
 * leaves the window as designed.
 */
using System.ComponentModel;
using System.Windows;
using QuadaVan.Repository.Data.Xml.Implemantations;
using QuadaVan.Repository.Data.Xml.Interfaces;
using QuadaVan.Repository.Repositories.Implementations;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Common.UI
{
    /// <summary>
    /// The object the repository loads and saves, holding only size and location.
    /// </summary>
    public class WindowStateSettings
    {
        public Size WindowSize { get; set; }

        public Point WindowLocation { get; set; }
    }

    public class WindowStateSettingsHelper
    {
        private Window _window;

        private IRepository<WindowStateSettings> _windowSettingsRep;

        /// <summary>
        /// AttachPersister
        /// </summary>
        /// <param name="configName"></param>
        public static void SetWindowStatePersister(string configName,Window window)
        {
            var windowSettingsRep = ConstructRepository(ApplicationData.GetFileName(configName, false));
            new WindowStateSettingsHelper(window, windowSettingsRep);
        }
        public WindowStateSettingsHelper(Window window,IRepository<WindowStateSettings> windowSettingsRep)
        {
            // A null window leaves the helper inert: nothing is stored, applied or subscribed.
            if (window != null)
            {
                _window = window;
                _windowSettingsRep = windowSettingsRep;
                // Settings are applied during construction. The helper must therefore be attached
                // before the window is shown for the start location to take effect.
                ApplySettings();
                // The Closing subscription holds a reference to this helper, keeping it alive with
                // the window even though the static method discards it.
                _window.Closing += new CancelEventHandler(form_Closing);
            }
        }

        /// <summary>
        /// Applies the stored size and position to the window.
        /// </summary>
        public void ApplySettings()
        {
            try
            {
                WindowStateSettings ws = _windowSettingsRep.Load();
                if (ws != null)
                {
                    // Uses the same visibility test as ConfigurableWindowSettings.ApplySettings.
                    // Example: with a stored height of 600, a Y of -600 or less, or a Y at or past
                    // VirtualScreenHeight, centers the window instead.
                    if (!ws.WindowSize.IsEmpty)
                    {
                        _window.SizeToContent = SizeToContent.Manual;
                        _window.Width = ws.WindowSize.Width;
                        _window.Height = ws.WindowSize.Height;
                        if (ws.WindowLocation.X <= -ws.WindowSize.Width ||
                            ws.WindowLocation.Y <= -ws.WindowSize.Height ||
                            SystemParameters.VirtualScreenWidth <= ws.WindowLocation.X ||
                            SystemParameters.VirtualScreenHeight <= ws.WindowLocation.Y)
                        {
                            //is not visible on any display - not fully visible                    
                            _window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        }
                        else
                        {
                            _window.WindowStartupLocation = WindowStartupLocation.Manual;
                            _window.Left = ws.WindowLocation.X;
                            _window.Top = ws.WindowLocation.Y;
                        }

                    }
                }
            }
            catch
            {
            }
        }

        public void form_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if(_window != null)
                {
                    WindowStateSettings ws = new WindowStateSettings();
                    ws.WindowSize = new Size(_window.Width, _window.Height);
                    ws.WindowLocation = new Point(_window.Left, _window.Top);                
                    // Save receives the size and position the window has at closing time. This
                    // handler never cancels the close.
                    _windowSettingsRep.Save(ws);
                }
            }
            catch
            {
                //SilentException
            }
        }

        /// <summary>
        /// Constructs the xml file repository.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IRepository<WindowStateSettings> ConstructRepository(string path)
        {
            // The reader and the repository are both given the same path.
            IXmlReader<WindowStateSettings> xmlReader = new XmlFullReader<WindowStateSettings>(path);
            return new XmlFileRepository<WindowStateSettings>(path, xmlReader);
        }
    }

}
