/*
 * Holds a window's size and location, reads and writes them as XML through ApplicationData, and
 * applies them back to a WPF window. Get deserializes a stored instance, ApplySettings sizes and
 * places a window from it, and Pesisit serializes the current instance. Each static closing
 * handler captures the sender window's size and position into a new instance and saves it under
 * its own fixed file name, so it must be attached to a window's Closing event. Reading, writing
 * and applying all swallow exceptions, so a missing or broken file just leaves the window's own
 * defaults in place.
 */
using QuadaVan.Utilities.AppDomainUtils;
using System.ComponentModel;
using System.Windows;

namespace QuadaVan.Common.UI
{
    /// <summary>
    /// Window size and position stored in an xml file.
    /// </summary>
    public class ConfigurableWindowSettings
    {
        public ConfigurableWindowSettings()
        {
        }

        public Point WindowLocation { set; get; }
        public Size WindowSize { set; get; }

        /// <summary>
        /// None of the closing handlers in this class set this property or CheckedComboBox, so
        /// saves made by them write false for both.
        /// </summary>
        public bool IsExpanded { get; set; }

        public bool CheckedComboBox { get; set; }

        public void ApplySettings(Window window)
        {
            try
            {
                // Only a non-empty stored size changes anything. With Size.Empty the window keeps
                // its own size and start location.
                if (!WindowSize.IsEmpty)
                {
                    // Switching SizeToContent to Manual first keeps the window from sizing itself
                    // to its content over the explicit Width and Height.
                    window.SizeToContent = SizeToContent.Manual;
                    window.Width = WindowSize.Width;
                    window.Height = WindowSize.Height;
                    // The location counts as off-screen when the window would lie wholly left of
                    // or above the virtual screen origin, or would start at or past its right or
                    // bottom edge. Example: with width 800, X -800 gives -800 <= -800, so the
                    // window is centered, while X -799 keeps the stored position.
                    if (WindowLocation.X <= -WindowSize.Width ||
                        WindowLocation.Y <= -WindowSize.Height ||
                        SystemParameters.VirtualScreenWidth <= WindowLocation.X ||
                        SystemParameters.VirtualScreenHeight <= WindowLocation.Y)
                    {
                        //is not visible on any display - not fully visible                    
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                    else
                    {
                        // A Manual start location is needed for Left and Top to be honored when
                        // the window is shown.
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        window.Left = WindowLocation.X;
                        window.Top = WindowLocation.Y;
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Working.App
        /// </summary>
        /// <returns></returns>
        public static ConfigurableWindowSettings Get(string fileName)
        {
            try
            {
                // Returns null when the result is not a ConfigurableWindowSettings, and through
                // the catch when reading throws, so callers must check for null before applying.
                return ApplicationData.DeserializeXml(typeof(ConfigurableWindowSettings), fileName) as ConfigurableWindowSettings;
            }
            catch
            { }
            return null;
        }
        /// <summary>
        /// Saving from app!
        /// </summary>
        public void Pesisit(string fileName)
        {
            try
            {
                // Write failures are swallowed, so a save can fail without the caller being told.
                ApplicationData.SerializeXml(this, fileName);
            }
            catch
            {

            }
        }

        public static void form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The sender is assumed to be a Window. Any other sender makes the cast throw, the
                // catch swallows it, and nothing is saved.
                System.Windows.Window window = (System.Windows.Window)sender;
                new ConfigurableWindowSettings
                {
                    WindowSize = new System.Windows.Size(window.Width, window.Height),
                    WindowLocation = new Point(window.Left, window.Top)
                }.Pesisit(@"DimensioningWindowSettings.xml");
            }
            catch
            {
            }
        }
        /// <summary>
        /// CutOpeningConfigWindowSettings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void formCutOpeningConfiguration_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Windows.Window window = (System.Windows.Window)sender;
                // Same capture as form_Closing, but stored in its own file so this window's
                // placement stays separate from the others.
                new ConfigurableWindowSettings
                {
                    WindowSize = new System.Windows.Size(window.Width, window.Height),
                    WindowLocation = new Point(window.Left, window.Top)
                }.Pesisit(@"CutOpeningConfigWindowSettings.xml");
            }
            catch
            {
            }
        }
        /// <summary>
        /// SheathingConfigurationWindow.Position and size can change and update.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void formSheathingConfiguration_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Windows.Window window = (System.Windows.Window)sender;
                // Same capture, written to this window's own settings file, spelled as it stands
                // here.
                new ConfigurableWindowSettings
                {
                    WindowSize = new System.Windows.Size(window.Width, window.Height),
                    WindowLocation = new Point(window.Left, window.Top)
                }.Pesisit(@"SheathingConfigutationWindowSettings.xml");
            }
            catch
            {
            }
        }
        /// <summary>
        /// WorkShop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void form_ClosingWorkshop(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Windows.Window window = (System.Windows.Window)sender;
                // Same capture, written to the workshop window's file.
                new ConfigurableWindowSettings
                {
                    WindowSize = new System.Windows.Size(window.Width, window.Height),
                    WindowLocation = new Point(window.Left, window.Top)
                }.Pesisit(@"WorkShopWindowSettings.xml");
            }
            catch
            {
            }
        }
        /// <summary>
        /// SmartDetails window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void form_ConfigAndInserClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Windows.Window window = (System.Windows.Window)sender;
                // Same capture, written to the smart-details window's file.
                new ConfigurableWindowSettings
                {
                    WindowSize = new System.Windows.Size(window.Width, window.Height),
                    WindowLocation = new Point(window.Left, window.Top)
                }.Pesisit(@"SmartDetailsWindowSettings.xml");
            }
            catch
            {
            }
        }
    }
}
