/*
 * Carries what is needed to insert one element: its two location points, its shape, its category
 * and two size values, plus a non-serialized link to the element it came from. GetValue handles
 * only the calculated size parameter. It formats the sizes in the document's HVAC duct size
 * display units and returns an empty string for every other parameter and on any failure.
 */
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class InsertElementData
    {
        public PointsPair LocationPoints;
        public Shape Shape;
        public BuiltInCategory Category;
        public double Dimention0;
        public double Dimention1;

        /// <summary>
        /// XmlIgnore keeps the live Revit element out of the XML, so CreatedFrom is null after
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public Element CreatedFrom { get; set; }

        /// <summary>
        /// doc is required for the size case; a null doc throws inside the try and yields an empty
        /// string.
        /// </summary>
        public string GetValue(BuiltInParameter bip, Document doc = null)
        {
            string res = "";
            try
            {
                switch (bip)
                {
                    case BuiltInParameter.RBS_CALCULATED_SIZE:
                        {
                            // A nonzero Dimention1 gives the two-value form with Dimention0 first;
                            // for example, converted values 300 and 200 give "300 x 200". With
                            // only Dimention0 set, just that value is returned, and when both are
                            // 0 the result is "".
                            if (Dimention1 != 0)
                            {
                                UnitType unitType = UnitType.UT_HVAC_DuctSize;
                                DisplayUnitType displayUnit = doc.GetUnits().GetFormatOptions(unitType).DisplayUnits;
                                double dim1 = MyUnit.ConvertFromApiWithRounding(Dimention1, displayUnit, unitType, doc, true, true);
                                double dim0 = MyUnit.ConvertFromApiWithRounding(Dimention0, displayUnit, unitType, doc, true, true);
                                res = dim0.ToString() + " x " + dim1.ToString();
                            }
                            else
                            {
                                if (Dimention0 != 0)
                                {
                                    UnitType unitType = UnitType.UT_HVAC_DuctSize;
                                    DisplayUnitType displayUnit = doc.GetUnits().GetFormatOptions(unitType).DisplayUnits;
                                    res = MyUnit.ConvertFromApiWithRounding(Dimention0, displayUnit, unitType, doc, true, true).ToString();
                                }

                            }
                            break;
                        }
                }
            }
            catch { }
            return res;
        }

    }
}
