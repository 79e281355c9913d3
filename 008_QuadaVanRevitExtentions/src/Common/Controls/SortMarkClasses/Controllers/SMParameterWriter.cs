/*
 * Writes a value back to the parameter named by param.InternalName, first on the element and then
 * on its type if the element lacks it. A DBNull value clears the parameter by setting a null
 * string. Any other value is converted to the parameter's storage type.
 */
using System;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;

using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers
{
    public class SMParameterWriter
    {
        public static void SetParameterValueFromDBValue(Element element, SMParameter param, object value)
        {
            Parameter p = element.GetParameter(param.InternalName);
            if (p == null)
            {
                try
                {
                    p = element.GetObjectTypeAsElement().GetParameter(param.InternalName);
                }
                catch
                {
                }
            }

            if (p != null)
            {
                if (Microsoft.VisualBasic.Information.IsDBNull(value))
                {
                    p.Set(Convert.ToString(null));
                }
                else
                {

                    // ElementId and other storage types are not handled, so nothing is written for
                    // them.
                    switch (p.StorageType)
                    {
                        case StorageType.Double:
                            p.Set(Convert.ToDouble(value));
                            break;
                        case StorageType.Integer:
                            p.Set(Convert.ToInt32(value));
                            break;
                        case StorageType.String:
                            p.Set(Convert.ToString(value));
                            break;
                    }
                }
            }
        }
    }
}
