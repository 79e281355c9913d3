/*
 * Copies an element's category id and name into plain public fields. A null element, a missing
 * category or any thrown exception leaves Id at 0 and Name null.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public class CategoryInfo
    {
        public int Id;
        public string Name;

        public CategoryInfo()
        {

        }
        public CategoryInfo(Element e)
        {
            try
            {
                if (e != null && e.Category != null)
                {
                    this.Id = e.Category.Id.IntegerValue;
                    this.Name = e.Category.Name;
                }

            }
            catch
            {


            }

        }


    }
}
