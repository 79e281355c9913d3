/*
 * Adapts the modeless multi-configuration controller: selection-based filtering is switched off at
 * construction and on close, then an optional callback is told to refresh and the element
 * browser's controller reapplies its sort filter.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;

namespace QuadaVan.Revit.Extentions.Common.Openings.Controllers
{
    internal class CutOpeningStructMultiConfController : Modless_MulticonfigurationController
    {
        /// <summary>
        /// Optional; called with an empty string on close, and its bool result is ignored.
        /// </summary>
        public System.Func<string, bool> refreshCallback;

        public CutOpeningStructMultiConfController(string ConfigurationFolder) : base(ConfigurationFolder)
        {
            // Any exception here is swallowed, so construction still succeeds.
            try
            {
                this.SortFilterController.FromSelection = false;
            }
            catch { };
        }


        public override void CloseDataRefresh()
        {
            if (this.SortFilterController != null)
            {
                this.SortFilterController.FromSelection = false;
            }

            try
            {
                if (this.refreshCallback != null)
                {
                    this.refreshCallback("");
                }


                // Exceptions from the callback or SetSortFilter fall to the empty catch below.
                if (this._elementBrowser.FormMultiConfigurationController != null &&
                    this._elementBrowser.FormMultiConfigurationController.SortFilterController != null)
                {
                    this._elementBrowser.FormMultiConfigurationController.SetSortFilter();
                }

            }
            catch { }
        }
    }
}
