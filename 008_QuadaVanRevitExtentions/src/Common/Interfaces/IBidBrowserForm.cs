/*
 * Lets a form set its row filter from a given TreeNode.
 */
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IBidBrowserForm
    {
        void SetRowFilter(TreeNode node);
    }
}
