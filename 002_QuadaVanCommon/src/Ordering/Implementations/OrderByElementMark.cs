/*
 * Orders elements by the text of the built-in Mark parameter, reusing OrderByValueProvider's
 * sorting. Its Name comes from Localization.GetString, and the fixed Guid identifies the option.
 */
using System;
using QuadaVan.Common.Ordering.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using Autodesk.Revit.DB;
using Ac.Mui;

namespace QuadaVan.Common.Ordering.Implementations
{
    public class OrderByElementMark : OrderByValueProvider
    {
        public OrderByElementMark()
        {
            Guid = "E9D720E5-CEC5-456D-A418-2C43CBC08930";
            Name = Localization.GetString("globalCaptionOrderByMark", "Mark");
            ValueProvider = new StringByParamValueProvider(new ParameterByBuiltInProvider(BuiltInParameter.ALL_MODEL_MARK));
        }

    }
}
