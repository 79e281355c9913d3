using System.Windows;
using System.Windows.Input;

using Ac.Gui.Controls;
using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Common.UI
{
    /// <summary>
    /// SetWindowHelpCommand to use from other libs with more url possibilities.
    /// It user app and device so it cannot be just static.
    /// </summary>
    public class WindowHelpCommand
    {
        /// <summary>
        /// Default used when no non-blank url is passed to the constructor.
        /// </summary>
        public string HelpUrl { get; set; } = "http://www.vendor.example/revit-tools/"; //logic setup when constructor not defined.

        /// <summary>
        /// AttachWindowHelpCommand(this, "file/showassemblies.html");
        /// </summary>
        /// <param name="window"></param>
        /// <param name="helpUrl"></param>
        public static void SetWindowHelpCommand(System.Windows.Window window, string helpUrl)
        {
            // The instance lives on through the command binding handlers added to the window.
            new WindowHelpCommand(window, helpUrl);
        }
        public WindowHelpCommand(System.Windows.Window window,string helpUrl)
        {            
            CommandBinding cb = new CommandBinding(ApplicationCommands.Help);
            // Null, empty or whitespace urls keep the default HelpUrl.
            if (!string.IsNullOrWhiteSpace(helpUrl))
                HelpUrl = helpUrl;                
            cb.CanExecute += new CanExecuteRoutedEventHandler(CanHelpExecute);
            cb.Executed += new ExecutedRoutedEventHandler(HelpExecuted);
            window.CommandBindings.Add(cb);
        }

        private void CanHelpExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help can always run while the binding is attached.
            e.CanExecute = true;
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            HttpLinkLauncher.OpenLink(ConfigAppDomain.GetHelpUrl(HelpUrl));
        }
    }
}
