/*
 * Collects Revit element instances in cutting categories that carry a non-blank IFC GUID
 * parameter, from one document or a list of documents, and finds the element that shares a given
 * element's IFC GUID. Only the category filter is applied inside the collector; the GUID test runs
 * on each element afterwards. Any exception is swallowed, so callers get a partial or empty list,
 * or null, rather than an error.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Openings;



namespace QuadaVan.Revit.Extentions.IFC
{

  public static class IFC_Finder
  {

    public static ElementFilter GetIfcGuidParameterFilter()
    {
      ParameterValueProvider provider   = new ParameterValueProvider(new ElementId(BuiltInParameter.IFC_GUID));
      FilterStringRuleEvaluator fnrule  = new FilterStringEquals();
      // Wraps a string-equals rule against the empty string in an inverse rule, so an element
      // passes only when its IFC GUID is not empty; the false argument makes the comparison
      // case-insensitive.
      ElementParameterFilter filter     = new ElementParameterFilter(new FilterInverseRule(new FilterStringRule(provider, fnrule, "", false)));

      return filter;
    }
    public static ElementFilter GetCuttingCategoriesFilter()
    {
      List<BuiltInCategory> bicc  = new List<BuiltInCategory>();
      // The cutting categories are stored as integers and cast back to BuiltInCategory values for
      // the multicategory filter.
      foreach(int i in GlobalParametersOpenings.predefinedCategoriesCutting)
      {
        bicc.Add((BuiltInCategory) i);
      }
      return new ElementMulticategoryFilter(bicc);
    }

    public static List<Element> GetIfcElements(IList<Document> allDocuments)
    {
      List<Element> lsReturn  = new List<Element>();
      // An exception in any document ends the loop, and elements gathered from earlier documents
      // are still returned.
      try
      {
        foreach(Document doc in allDocuments)
        {
          lsReturn.AddRange(GetIfcElements(doc));
        }
      }
      catch
      {
      }
      return lsReturn;
    }
    public static List<Element> GetIfcElements(Document doc)
    {
      List<Element> lsReturn  = new List<Element>();

      try
      {
        ElementFilter filter  = GetIfcGuidParameterFilter();
        ElementFilter fl1     = GetCuttingCategoriesFilter();
        // Element types are excluded, so only placed instances of the cutting categories are
        // examined.
        FilteredElementCollector fec    = new FilteredElementCollector(doc).WherePasses(fl1).WhereElementIsNotElementType();
        foreach(Element element in fec)
        {
          // Blank or whitespace-only GUIDs count as missing, which is a stricter test than the
          // empty-string filter above.
          if(string.IsNullOrWhiteSpace(ParameterUtils.GetParameterValueString(element, BuiltInParameter.IFC_GUID)))
            continue;

          lsReturn.Add(element);
        }
      }
      catch
      {
      }
      return lsReturn;
    }

    public static Element GetIfcElementByElement(Element e)
    {
      try
      {
        // The search runs over the same document as e, so if e is itself in a cutting category
        // with a GUID, the result can be e.
        return GetIfcElements(e.Document).FirstOrDefault(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == ParameterUtils.GetParameterValueString(e, BuiltInParameter.IFC_GUID));
      }
      catch
      {
      }
      return null;
    }
  }
}
