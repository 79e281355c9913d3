using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// Sort &amp; Mark configuration of one category: how elements are grouped, numbered, sub-numbered and sorted,
    /// the mark built from the numbers, the element filters and the numbering options.
    /// </summary>
    [Serializable]
    public class SMConfig
    {
        public SMConfig() : this("")
        {
        }

        public SMConfig(string categoryName)
        {
            CategoryName = categoryName;
            PredefinedParameters = new SMPredefinedParameters();
            Mark = new SMMark { new SMMarkPart { Parameter = PredefinedParameters.ParameterSortMarkNumber } };
            ElementsFilter = new List<SMFilter> { new SMFilter(), new SMFilter(), new SMFilter() };
            Enums[PredefinedParameters.ParameterFunction.ID()] = SMEnumWallFunction.CreateDefault();
        }

        public string CategoryName { get; set; }

        public SMPredefinedParameters PredefinedParameters { get; set; }

        public SMNumberingType NumberingType { get; set; } = SMNumberingType.Standard;

        /// <summary>
        /// Elements with other values of these parameters are numbered apart, each group from 1.
        /// </summary>
        public SMParameters ParamsGroupBy { get; set; } = new SMParameters();

        /// <summary>
        /// Elements with equal values of these parameters share a number.
        /// </summary>
        public SMParameters ParamsNumberBy { get; set; } = new SMParameters();

        public SMParameters ParamsSubNumberBy { get; set; } = new SMParameters();

        /// <summary>
        /// Order in which the numbers are given.
        /// </summary>
        public SMParameters ParamsSortBy { get; set; } = new SMParameters();

        public SMMark Mark { get; set; }

        /// <summary>
        /// The three filter rules elements must pass to be numbered.
        /// </summary>
        public List<SMFilter> ElementsFilter { get; set; }

        /// <summary>
        /// Marks for the values of enumerated parameters, by parameter.
        /// </summary>
        public Dictionary<SMParameterID, SMEnum> Enums { get; set; } = new Dictionary<SMParameterID, SMEnum>();

        public bool DescendingSort { get; set; }

        public bool DoNotNumberTheOnlyItemInGroup { get; set; }

        public bool DoNotSubNumberTheOnlyItemInGroup { get; set; }

        public bool ExcludeVoidElements { get; set; }

        /// <summary>
        /// Keeps the numbers of the last numbering for elements whose group and values did not change.
        /// </summary>
        public bool NonCompactSorting { get; set; }

        public bool UseProjectUnitRounding { get; set; }

        /// <summary>
        /// Model lines along which elements are numbered (ParameterByModelLines); null until picked.
        /// </summary>
        public List<Curve> SortCurves { get; set; }

        /// <summary>
        /// True when the parameter's values are shown through the marks of Enums.
        /// </summary>
        public bool IsConfigurableParameter(SMParameter parameter)
        {
            return parameter != null && Enums.ContainsKey(parameter.ID());
        }

        /// <summary>
        /// Takes the model lines of the elements' document, in the order they were drawn, as the sort curves.
        /// </summary>
        public void PickSortCurves(List<Element> elements)
        {
            SortCurves = new List<Curve>();
            Document doc = elements?.FirstOrDefault()?.Document;
            if (doc == null)
                return;
            SortCurves = new FilteredElementCollector(doc)
                .OfClass(typeof(CurveElement))
                .Cast<CurveElement>()
                .Where(x => x.CurveElementType == CurveElementType.ModelCurve && x.GeometryCurve != null)
                .OrderBy(x => x.Id.IntegerValue)
                .Select(x => x.GeometryCurve)
                .ToList();
        }

        /// <summary>
        /// Distance of the element along the chain of sort curves (to the point nearest to its location), as text
        /// with three decimals; null when the element has no location or no curve was picked.
        /// </summary>
        public object GetPickSortCurvesDataMark(Element element)
        {
            XYZ point = null;
            if (element.Location is LocationPoint locationPoint)
                point = locationPoint.Point;
            else if (element.Location is LocationCurve locationCurve)
                point = locationCurve.Curve.Evaluate(0.5, true);
            if (point == null || SortCurves == null || SortCurves.Count == 0)
                return null;

            double start = 0;
            double bestDistance = double.MaxValue;
            double bestPosition = 0;
            foreach (Curve curve in SortCurves)
            {
                IntersectionResult projection = curve.Project(point);
                if (projection != null && projection.Distance < bestDistance)
                {
                    bestDistance = projection.Distance;
                    bestPosition = start + curve.ComputeNormalizedParameter(projection.Parameter) * curve.Length;
                }
                start += curve.Length;
            }
            return bestPosition.ToString("F3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Points the configuration's parameters at the available ones (which carry their value providers) and
        /// drops those the elements do not have.
        /// </summary>
        public void FixAndRemoveNonAvailableParams(SMParameters parameters)
        {
            ParamsGroupBy = Fix(ParamsGroupBy, parameters);
            ParamsNumberBy = Fix(ParamsNumberBy, parameters);
            ParamsSubNumberBy = Fix(ParamsSubNumberBy, parameters);
            ParamsSortBy = Fix(ParamsSortBy, parameters);
            Mark.RemoveAll(x => x.Parameter == null || !parameters.Contains(x.Parameter));
            foreach (SMMarkPart part in Mark)
            {
                part.Parameter = parameters.First(x => x == part.Parameter);
            }
        }

        private static SMParameters Fix(SMParameters configured, SMParameters available)
        {
            var result = new SMParameters();
            foreach (SMParameter parameter in configured)
            {
                SMParameter found = available.FirstOrDefault(x => x == parameter);
                if (found != null)
                    result.AddIfNotContains(found);
            }
            return result;
        }
    }
}
