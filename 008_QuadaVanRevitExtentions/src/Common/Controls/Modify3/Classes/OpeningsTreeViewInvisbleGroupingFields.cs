using System.Collections.Generic;

using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Base of the openings tree and table controllers: the browser they drive, and the grouping fields that group
    /// the tree but are not shown as grid columns (the change type and the opening's id, shown through captions).
    /// </summary>
    public abstract class OpeningsTreeViewInvisbleGroupingFields
    {
        public BidBrowserModify2 bidBrowser;

        public List<string> InvisibleGroupingFields { get; } = new List<string>
        {
            GlobalParametersOpenings.ChangeTypeOpeningFiledName,
            "OpeningUID"
        };
    }
}
