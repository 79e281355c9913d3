/*
 * Declares the interference browser's element manager, which adds nothing to
 * BidBrowserElementManagerModify2 and only forwards its constructor arguments.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.UI;

using QuadaVan.Revit.Extentions.Common.Controls;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Element manager of the interference (openings) browser.
    /// </summary>
    public class InterFerenceCheck_BidBrowserElementManager : BidBrowserElementManagerModify2
    {
        /// <summary>
        /// Passes every argument unchanged and in the same order to the base constructor, so all
        /// setup happens there.
        /// </summary>
        public InterFerenceCheck_BidBrowserElementManager(BidBrowserModify2 bidBrowser, string elementColumnName, UIApplication uiApp, Panel panelForDynamicSectionBox, string displayName, Action<Action> executor)
            : base(bidBrowser, elementColumnName, uiApp, panelForDynamicSectionBox, displayName, executor)
        {
        }
    }
}
