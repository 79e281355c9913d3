/*
 * Turns a tree-node selection into a row filter for a BidBrowserModify2 grid, and saves, loads,
 * renames and deletes named sort/filter configurations. Every file path is built as
 * _appSubFolder/category/name and handed to ApplicationData, which does the XML reading and
 * writing. A saved configuration holds the browser's Sort, RowFilter and RowFilterGrid, and
 * SetSortAndFilter reads one back and pushes it into the browser. Most public methods swallow
 * exceptions, so failures stay silent to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadaVan.Utilities.AppDomainUtils;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Utilities;
using QuadaVan.Revit.Extentions.Common.EventHandlers;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers
{
    public class SortFilterControllerOpenings
    {
        public bool FromSelection = false;

        /// <summary>
        /// Root for all configuration paths; the constructor replaces this default.
        /// </summary>
        private string _appSubFolder = @"SFS";

        public SortFilterControllerOpenings(string appSubFolder)
        {
            _appSubFolder = appSubFolder;
        }

        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node)
        {
            SetRowFilter(bidBrowser, node, true);
        }

        /// <summary>
        /// The fields list runs from the selected node up to the top grouping level. For example,
        /// selecting Walls under L1 gives [Walls tag, L1 tag]. Selecting the root yields an empty
        /// list, which clears the row filter, and so does any exception. clearSelect decides only
        /// whether Sort is cleared too.
        /// </summary>
        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node, bool clearSelect)
        {
            try
            {
                var fields = new List<TreeViewTag>();
                SetRowFilter(node, ref fields);

                if (fields.Count > 0)
                {
                    bidBrowser.RowFilter = DataSetUtilities.GetKeyValueList4RowFilter(fields);
                    if (clearSelect) bidBrowser.Sort.Clear();
                }
                else
                {
                    bidBrowser.RowFilter.Clear();
                    if (clearSelect) bidBrowser.Sort.Clear();
                }
            }
            catch
            {
                bidBrowser.RowFilter.Clear();
                if (clearSelect) bidBrowser.Sort.Clear();
            }

        }

        /// <summary>
        /// Stops at the node whose Parent is null, so the root's tag is never included. A tag that
        /// is not a TreeViewTag is added as null.
        /// </summary>
        private void SetRowFilter(TreeNode node, ref List<TreeViewTag> fields)
        {
            if (node.Parent != null)
            {
                fields.Add(node.Tag as TreeViewTag);
                SetRowFilter(node.Parent, ref fields);
            }
        }

        /// <summary>
        /// serializationName is used exactly as given; unlike Rename and Delete, no .xml is
        /// appended here.
        /// </summary>
        public void Serialize(string categoryName, string serializationName, BidBrowserModify2 bidBrowser)
        {
            var sortFilterSerialization = new SortFilterSerialization2();
            sortFilterSerialization.Sort = bidBrowser.Sort;
            sortFilterSerialization.RowFilter = bidBrowser.RowFilter;
            sortFilterSerialization.RowFilterGrid = bidBrowser.RowFilterGrid;

            var fileName = System.IO.Path.Combine(_appSubFolder, categoryName, serializationName);
            ApplicationData.SerializeXml(sortFilterSerialization, fileName);
        }

        /// <summary>
        /// Any exception while reading, and any result that is not a SortFilterSerialization2,
        /// yields null.
        /// </summary>
        public SortFilterSerialization2 Deserialize(string categoryName, string serializationName)
        {
            try
            {
                var fileName = System.IO.Path.Combine(_appSubFolder, categoryName, serializationName);
                return ApplicationData.DeserializeXml(typeof(SortFilterSerialization2), fileName) as SortFilterSerialization2;

            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Applies a configuration only when exactly one category is given. Zero or several
        /// categories do nothing, and a null set throws inside the try and is ignored.
        /// </summary>
        public void SetSortAndFilter_scrap(ref BidBrowserModify2 bidBrowser, HashSet<string> categoryNames, string serializationName)
        {
            try
            {
                if (categoryNames.Count == 1)
                {
                    var categoryName = categoryNames.FirstOrDefault();
                    SetSortAndFilter(ref bidBrowser, categoryName, serializationName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When nothing can be loaded, the browser keeps its current state. An exception raised
        /// after some assignments leaves those earlier assignments in place.
        /// </summary>
        public void SetSortAndFilter(ref BidBrowserModify2 bidBrowser, string categoryName, string serializationName)
        {
            try
            {
                var sfSerrialization = Deserialize(categoryName, serializationName);

                if (sfSerrialization != null)
                {
                    bidBrowser.Sort = sfSerrialization.Sort;
                    bidBrowser.RowFilter = sfSerrialization.RowFilter;
                    bidBrowser.RowFilterGrid = sfSerrialization.RowFilterGrid;
                    bidBrowser.CollectUiData();
                    bidBrowser.SetUiData();
                }
            }
            catch (Exception)
            {
            }
        }

        //===================================================================================

        public void SetRowFilter(object sender, ListOfObjectsEventArgs e)
        {
            // Event entry point. It expects the browser as sender and the node as the first
            // object, and always clears Sort.
            var bidBrowser = sender as BidBrowserModify2;
            var node = e.Objects[0] as TreeNode;
            SetRowFilter(bidBrowser, node);
        }

        /// <summary>
        /// Both names get .xml appended, and any failure is ignored without being reported.
        /// </summary>
        public void Rename(string categoryName, string oldConfigName, string configurationName)
        {
            try
            {
                var oldFilename = System.IO.Path.Combine(_appSubFolder, categoryName, oldConfigName + ".xml");
                var newFilename = System.IO.Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");
                ApplicationData.RenameFile(oldFilename, newFilename);
            }
            catch (Exception)
            {
            }
        }


        public void Delete(string categoryName, string configurationName)
        {
            try
            {
                // Builds the same path as Rename and passes it to ApplicationData.GetFileName with
                // true; errors are ignored.
                var filename = System.IO.Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");
                ApplicationData.GetFileName(filename, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
