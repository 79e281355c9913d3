/*
 * Groups a main element with a list of related elements and an untyped extra object. The list is
 * created empty in the constructor, so AddRelatedElement can append at once; it does no duplicate
 * check.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Autodesk.Revit.DB.Electrical;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class RelatedElementsList
    {
        public Element MainElement;
        public List<Element> RelatedElements;
        public Object AdditionalObject;

        public RelatedElementsList(Element mainElement)
        {
            MainElement = mainElement;
            RelatedElements = new List<Element>();
        }

        public void AddRelatedElement(Element element)
        {
            RelatedElements.Add(element);
        }
    }
}
