/*
 * Records what is known about one element taking part in an opening cut: ids, GUID, category,
 * offsets, level data, geometry points and lines, dimensions and copied parameters. Public fields
 * and read/write properties go into XML. Members marked XmlIgnore, such as the live Element and
 * the session flags, are lost on a save and load. The Init methods build nested objects from the
 * values passed in.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using QuadaVan.Revit.Extentions.CutOpening;
using QuadaVan.ElementUtils;
using QuadaVan.ElementExtentions;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaCutElement
    {
        public int Id;
        public string uId;
        public PelreLiaOpeningCategory Category;
        public string GUID;
        public int originalHostId;
        public string LinkedFileName;
        public string CutCategoryName;
        public double Offset;
        public double AdditionalTopCutOffset;
        public double AdditionalBottomCutOffset;
        /// <summary>
        /// Private, so it is persisted only through the public InsulationThickness property.
        /// </summary>
        double _insulationThickness = 0;
        public string InsulationType;
        public string LevelName;
        public double LevelElementElevetion;
        public CORvtCutLine LocationLine;
        public PelreLiaCutPoint CutPoint;
        public PelreLiaCutPoint InsertPoint;
        public PelreLiaCutPoint CalculatedInsertPoint;
        public PelreLiaCutPoint WidthVector;
        public PelreLiaCutPoint HeightVector;
        public PelreLiaOpeningDimentions Dimentions;
        public PelreLiaOpeningDimentions InsertedDimentions;
        [XmlIgnore]
        public ElementCategory ElementCategory;
        public CORvtCutElementForm ElementForm;
        public CORvtCutElementForm CurrentElementForm;
        public List<CORvtSelectedGroupParameters> Parameters;
        public List<ParameterInfo> ExportParameters;
        [XmlIgnore]
        public Element oElement;
        [XmlIgnore]
        public PelreLiaOpeningMaterial Material;
        [XmlIgnore]
        public PelreLiaOpeningObjectType ObjectType;
        public string MarkingValue = "";

        [XmlIgnore]
        public List<CORvtCutLine> Eages;
        [XmlIgnore]
        public bool FullIntersect = true;
        [XmlIgnore]
        public bool LockCutOffset;
        [XmlIgnore]
        public bool LockOpeningShape;
        [XmlIgnore]
        public bool ShapeLock = false;
        public string ElevationSystem = "";
        public string ElevationPosition = "";
        public PelreLiaHermiteSpline HermiteSpline;
        /// <summary>
        /// Joins the two elevation strings, so "A" and "B" give "AB". It is read-only and
        /// XmlIgnore, so it is never stored.
        /// </summary>
        [XmlIgnore]
        public string ElevationCalculationType { get { return this.ElevationSystem + this.ElevationPosition; } }

        /// <summary>
        /// Starts at -1 until something sets it. FullIntersect and FaceObject start true.
        /// </summary>
        [XmlIgnore]
        public int ProfileShape = -1;
        [XmlIgnore]
        public bool FaceObject = true;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public PelreLiaCutElement()
        {

        }

        public PelreLiaCutElement(int id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Copies the element's integer id and UniqueId. With a null el both keep their defaults,
        /// and a failure while reading them is swallowed.
        /// </summary>
        public PelreLiaCutElement(Element el)
        {
            if (el != null)
            {
                
                try
                {
                    this.Id = el.Id.IntegerValue;
                    this.GUID = el.UniqueId;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Looks up the stored Id in the given document and returns the live element's category,
        /// not the stored Category field. Returns null when the element or its category is missing.
        /// </summary>
        public Autodesk.Revit.DB.Category GetCategory(Autodesk.Revit.DB.Document document)
        {
            ElementId elementId = new ElementId(this.Id);
            Autodesk.Revit.DB.Element element = CollectorUtils.GetElement(document, elementId);
            if (element != null && element.Category != null)
            {
                return element.Category;
            }

            return null;
        }

        public void InitCategory(int id, string name)
        {
            this.Category = new PelreLiaOpeningCategory();
            this.Category.Id = id;
            this.Category.Name = name;
        }

        /// <summary>
        /// Each nullable argument is cast to double, so a null argument throws
        /// InvalidOperationException after Dimentions has already been replaced by a new object.
        /// </summary>
        public void InitDimentions(double? dim1, double? dim2, double? thickness)
        {
            this.Dimentions = new PelreLiaOpeningDimentions();
            this.Dimentions.Dim1 = (double)dim1;
            this.Dimentions.Dim2 = (double)dim2;
            this.Dimentions.Thickness = (double)thickness;
        }


        /// <summary>
        /// Copies each non-null entry into a new object, so later changes to the source do not
        /// reach this element. Null or empty input still leaves an empty, non-null list.
        /// </summary>
        public void InitSelectedParameters(List<CORvtSelectedGroupParameters> parameters)
        {
            this.Parameters = new List<CORvtSelectedGroupParameters>();

            if (parameters != null && parameters.Count > 0)
            {
                foreach (CORvtSelectedGroupParameters param in parameters)
                {
                    if (param != null)
                    {
                        CORvtSelectedGroupParameters p = new CORvtSelectedGroupParameters();
                        p.ParameterName = param.ParameterName;
                        p.ParameterValue = param.ParameterValue;
                        p.oBuiltInParameter = param.oBuiltInParameter;
                        this.Parameters.Add(p);
                    }
                }
            }
        }


        /// <summary>
        /// Round shapes store Dimention0 then Dimention1 as Dim1 and Dim2, and other shapes swap
        /// the two. Thickness is set to 0 here. A null insertElementData or a null dimension is
        /// swallowed by the catch.
        /// </summary>
        public void InitDimentions(InsertElementData insertElementData)
        {
            try
            {
                if (insertElementData.Shape == Common.StorageClasses.Shape.Round)
                {
                    this.InitDimentions(insertElementData.Dimention0, insertElementData.Dimention1, 0);
                }

                else
                {
                    this.InitDimentions(insertElementData.Dimention1, insertElementData.Dimention0, 0);
                }
            }
            catch
            {

            }
        }

       
        public double InsulationThickness
        {
            get
            {
                return _insulationThickness;
            }
            set
            {
                _insulationThickness = value;
            }
        }

    }


}
