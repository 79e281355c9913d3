using RDS = QuadaVan.Revit.Extentions.Common.Controls.DataSerializations;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Controller of a browser window: which columns and groups it offers and which are chosen.
    /// </summary>
    public class BidBrowserControler
    {
        /// <summary>
        /// The offered columns and groups and the chosen ones; none unless a controller defines them.
        /// </summary>
        public virtual void GetFilter(out RDS.ElementFilter filter, out RDS.ElementFilterSelected filterSelected)
        {
            filter = null;
            filterSelected = null;
        }
    }
}
