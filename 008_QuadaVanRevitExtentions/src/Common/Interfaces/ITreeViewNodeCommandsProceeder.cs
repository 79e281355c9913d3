/*
 * Reacts to a TreeNode after selection, receiving the DataGridView by ref.
 */
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface ITreeViewNodeCommandsProceeder
    {
        void AfterSelect(ref DataGridView dataGridView, TreeNode node);
    }
}
