// Stand-in for Autodesk.Revit.DB.FilteredElementCollector and the element filters (Revit cannot be had here):
// the collector walks the document's in-memory elements and keeps those that pass every condition given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document document;
        private readonly List<Func<Element, bool>> conditions = new List<Func<Element, bool>>();

        /// <summary>
        /// Enumerating a collector before any condition is added gives every element of the
        /// document in this stub; Revit instead throws an InvalidOperationException when a
        /// collector that has no filter applied is iterated.
        /// </summary>
        public FilteredElementCollector(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// An empty id collection gives a collector that yields nothing in this stub, whereas Revit
        /// rejects an empty collection here with an ArgumentException.
        /// </summary>
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var ids = new HashSet<ElementId>(elementIds);
            Where(e => ids.Contains(e.Id));
        }

        private FilteredElementCollector Where(Func<Element, bool> condition)
        {
            conditions.Add(condition);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);

        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category?.Id.IntegerValue == (int)category);

        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);

        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));

        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);

        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude)
        {
            var ids = new HashSet<ElementId>(idsToExclude);
            return Where(e => !ids.Contains(e.Id));
        }

        public IList<Element> ToElements() => this.ToList();

        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();

        public Element FirstElement() => this.FirstOrDefault();

        public IEnumerator<Element> GetEnumerator() => document.Elements.Where(e => conditions.All(c => c(e))).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Does nothing in this stub, while Revit's Dispose releases the native collector it wraps.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public abstract partial class ElementFilter
    {
        protected ElementFilter(bool inverted = false)
        {
            Inverted = inverted;
        }

        private bool Inverted { get; }

        public bool PassesFilter(Element element) => Passes(element) != Inverted;

        protected abstract bool Passes(Element element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId categoryId;

        public ElementCategoryFilter(BuiltInCategory category, bool inverted = false) : this(new ElementId(category), inverted)
        {
        }

        public ElementCategoryFilter(ElementId categoryId, bool inverted = false) : base(inverted)
        {
            this.categoryId = categoryId;
        }

        protected override bool Passes(Element element) => element.Category?.Id == categoryId;
    }

    public partial class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<int> categories;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted = false) : base(inverted)
        {
            this.categories = new HashSet<int>(categories.Select(c => (int)c));
        }

        protected override bool Passes(Element element) => element.Category != null && categories.Contains(element.Category.Id.IntegerValue);
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type, bool inverted = false) : base(inverted)
        {
            this.type = type;
        }

        protected override bool Passes(Element element) => type.IsInstanceOfType(element);
    }

    public partial class CurveElementFilter : ElementFilter
    {
        private readonly CurveElementType curveElementType;

        public CurveElementFilter(CurveElementType curveElementType, bool inverted = false) : base(inverted)
        {
            this.curveElementType = curveElementType;
        }

        protected override bool Passes(Element element) => element is CurveElement curveElement && curveElement.CurveElementType == curveElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;

        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 })
        {
        }

        public LogicalOrFilter(IList<ElementFilter> filters)
        {
            this.filters = filters.ToList();
        }

        protected override bool Passes(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public partial class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;

        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 })
        {
        }

        public LogicalAndFilter(IList<ElementFilter> filters)
        {
            this.filters = filters.ToList();
        }

        protected override bool Passes(Element element) => filters.All(f => f.PassesFilter(element));
    }

    public partial class ElementParameterFilter : ElementFilter
    {
        private readonly List<FilterRule> rules;

        public ElementParameterFilter(FilterRule rule, bool inverted = false) : this(new List<FilterRule> { rule }, inverted)
        {
        }

        public ElementParameterFilter(IList<FilterRule> rules, bool inverted = false) : base(inverted)
        {
            this.rules = rules.ToList();
        }

        protected override bool Passes(Element element) => rules.All(r => r.ElementPasses(element));
    }

    public partial class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameterId)
        {
            Parameter = parameterId;
        }

        public ElementId Parameter { get; }

        internal Parameter GetParameter(Element element) => element.Parameters.FirstOrDefault(p => p.Id == Parameter);
    }

    public abstract partial class FilterRule
    {
        public abstract bool ElementPasses(Element element);
    }

    public partial class FilterStringRule : FilterRule
    {
        private readonly ParameterValueProvider valueProvider;
        private readonly FilterStringRuleEvaluator evaluator;
        private readonly bool caseSensitive;
        private readonly string ruleString;

        public FilterStringRule(ParameterValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            this.valueProvider = valueProvider;
            this.evaluator = evaluator;
            this.ruleString = ruleString;
            this.caseSensitive = caseSensitive;
        }

        public override bool ElementPasses(Element element)
        {
            var parameter = valueProvider.GetParameter(element);
            return parameter != null && parameter.StorageType == StorageType.String && evaluator.Evaluate(parameter.AsString() ?? string.Empty, ruleString, caseSensitive);
        }
    }

    public partial class FilterInverseRule : FilterRule
    {
        private readonly FilterRule innerRule;

        public FilterInverseRule(FilterRule innerRule)
        {
            this.innerRule = innerRule;
        }

        public override bool ElementPasses(Element element) => !innerRule.ElementPasses(element);
    }

    public abstract partial class FilterStringRuleEvaluator
    {
        public abstract bool Evaluate(string value, string ruleString, bool caseSensitive);
    }

    public partial class FilterStringEquals : FilterStringRuleEvaluator
    {
        public override bool Evaluate(string value, string ruleString, bool caseSensitive) =>
            string.Equals(value, ruleString, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline outline;
        private readonly double tolerance;

        public BoundingBoxIntersectsFilter(Outline outline, bool inverted = false) : this(outline, 0, inverted)
        {
        }

        public BoundingBoxIntersectsFilter(Outline outline, double tolerance, bool inverted = false) : base(inverted)
        {
            this.outline = outline;
            this.tolerance = tolerance;
        }

        protected override bool Passes(Element element)
        {
            var box = element.get_BoundingBox(null);
            return box != null && outline.Intersects(Outline.Of(box), tolerance);
        }
    }

    public partial class BoundingBoxContainsPointFilter : ElementFilter
    {
        private readonly XYZ point;
        private readonly double tolerance;

        public BoundingBoxContainsPointFilter(XYZ point, double tolerance = 0, bool inverted = false) : base(inverted)
        {
            this.point = point;
            this.tolerance = tolerance;
        }

        protected override bool Passes(Element element)
        {
            var box = element.get_BoundingBox(null);
            return box != null && Outline.Of(box).Contains(point, tolerance);
        }
    }

    public partial class ElementIntersectsSolidFilter : ElementFilter
    {
        private readonly Solid solid;

        public ElementIntersectsSolidFilter(Solid solid, bool inverted = false) : base(inverted)
        {
            this.solid = solid;
        }

        /// <summary>The stand-in's test: the bounding box of one of the element's solids meets the solid's.</summary>
        protected override bool Passes(Element element)
        {
            var outline = Outline.Of(solid.GetBoundingBox());
            return element.GeometryObjects.OfType<Solid>().Any(s => Outline.Of(s.GetBoundingBox()).Intersects(outline, 0));
        }
    }

    public partial class Outline
    {
        /// <summary>The outline of the box in model coordinates.</summary>
        internal static Outline Of(BoundingBoxXYZ box)
        {
            var outline = new Outline(box.Transform.OfPoint(box.Min), box.Transform.OfPoint(box.Min));
            for (int i = 0; i < 8; i++)
            {
                outline.AddPoint(box.Transform.OfPoint(new XYZ((i & 1) == 0 ? box.Min.X : box.Max.X, (i & 2) == 0 ? box.Min.Y : box.Max.Y, (i & 4) == 0 ? box.Min.Z : box.Max.Z)));
            }
            return outline;
        }
    }
}
