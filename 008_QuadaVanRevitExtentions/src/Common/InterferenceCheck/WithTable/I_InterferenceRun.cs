/*
 * Runs interference checks for one element at a time and collects the hits into a ref list. The
 * sprinkler variant takes an extra default radius. Both variants read the element-to-space map and
 * the space-to-element-ids map.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.InterferenceCheck.WithTable
{
    public interface I_InterferenceRun
    {
        void RunInterferenceCheckForSelectedSprinkler(Element element, ref List<Element> intersectingElements, double defaultRadius, Dictionary<int, int> elementSpaceDictionary, Dictionary<int, List<ElementId>> spaceElementsDictionary);
        void RunInterferenceCheckForElement(Element element, ref List<Element> intersectingElements, Dictionary<int, int> elementSpaceDictionary, Dictionary<int, List<ElementId>> spaceElementsDictionary);
    }
}
