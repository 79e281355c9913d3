/*
 * Three sizes of an opening. Dim1 and Dim2 are written under the XML element names given in their
 * attributes.
 */
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaOpeningDimentions
    {
        [XmlElement("HeightOrOuterDiameter")]
        public double Dim1;
        [XmlElement("WidthOrInnerDiameter")]
        public double Dim2;
        public double Thickness;


    }
}
