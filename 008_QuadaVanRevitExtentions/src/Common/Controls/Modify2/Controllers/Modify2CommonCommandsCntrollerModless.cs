/*
 * Adds modeless-only items at the top of the inherited grid context menu and implements "Show
 * Selected Elements", which narrows the grid to the current selection. InitController has to run
 * before the menu item is clicked, because the click handler relies on the element browser that
 * the base setup stores.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.GlobalConstants;
using QuadaVan.Utilities;
using Ac.Mui;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class Modify2CommonCommandsCntrollerModless : Modify2CommonCommandsCntroller
    {
        public override void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            // The base setup runs first so that GridContextMenu exists and already holds the
            // inherited items before anything is inserted at the top.
            base.InitController(ref elementBrowser);
            //дополнительные контекстные команды для модали
            ToolStripSeparator menuItemSeparatorModless = new ToolStripSeparator();
            menuItemSeparatorModless.Name = "menuItemSeparatorModless";
            GridContextMenu.Items.Insert(0, menuItemSeparatorModless);

            //override items from context menu
            ToolStripMenuItem menuItemFilterSelectedElemnts = new ToolStripMenuItem();
            menuItemFilterSelectedElemnts.Name = "menuItemFilterSelectedElemnts";
            menuItemFilterSelectedElemnts.Size = new System.Drawing.Size(203, 22);
            menuItemFilterSelectedElemnts.Text = Localization.GetString("menuItemShowSelectedElements", "Show Selected Elements");
            menuItemFilterSelectedElemnts.Click += new System.EventHandler(menuItemFilterSelectedEleemnts_Click);
            // Both inserts use index 0, so this item ends up first and the separator second,
            // dividing it from the inherited items.
            GridContextMenu.Items.Insert(0, menuItemFilterSelectedElemnts);
        }
        private void menuItemFilterSelectedEleemnts_Click(object sender, System.EventArgs e)
        {
            // The selection is captured before any filtering so it is still available for the
            // retry below.
            var selectedElems = GetSelectedElementsOfBrowserCategories();
            FilterSelectedElements(null);
            _elementBrowser.SetRowsCountCallBack(_elementBrowser.bidBrowser.dataGridView.RowCount);
            // If the first pass leaves the grid empty, the data is fully reloaded. If anything was
            // selected, a second filter pass runs with the captured elements and the row count is
            // reported again.
            if (_elementBrowser.bidBrowser.dataGridView.RowCount == 0)
            {
                _elementBrowser.RefreshDataHEAVY(false);
                if (CollectionUtils.IsNullOrEmptyIList(selectedElems)) return;
                FilterSelectedElements(selectedElems);
                _elementBrowser.SetRowsCountCallBack(_elementBrowser.bidBrowser.dataGridView.RowCount);
            }
        }

    }
}
