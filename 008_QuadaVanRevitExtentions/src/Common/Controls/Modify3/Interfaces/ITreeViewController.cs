/*
 * Declares one call that updates a tree for a given list of grouping field names.
 */
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
	public interface ITreeViewController
	{
        void UpdateTree(List<string> groupFields);
	}
}
