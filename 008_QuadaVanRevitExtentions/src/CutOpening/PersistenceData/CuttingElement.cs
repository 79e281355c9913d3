/*
 * Wraps a Revit element that cuts through a host and records the data later used for openings:
 * category, profile shape, MEP system names, a location line and parameter lists for bid grouping
 * and copying. The constructors take the identity fields from HostElement, then fill shape and
 * system data only when the element's category is not a structural opening category.
 * CollectBidGroupingParameters and AssignBidGroupingParametersForElementInfoCS copy values in
 * opposite directions between BidGroupingParameters and an ElementInfoCS, matched by parameter
 * name. ExtractLocationLine and CollectAdditionalParametersWhichStartWith read from oElement, so
 * they give nothing on an instance with no element attached.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.GlobalConstants;
using QuadaVan.Utilities;
using QuadaVan.MepUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using QuadaVan.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB.Mechanical;
using QuadaVan.Revit.Extentions.MEP.Common;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
	/// <summary>
	/// Holds the cutting side of an element pair, extending HostElement with the MEP and parameter
	/// data needed to size and tag an opening.
	/// </summary>
	public class CuttingElement : HostElement
	{
		/// <summary>
		/// Built from the element in both element constructors and left null by the parameterless
		/// one.
		/// </summary>
		public CategoryInfo Category;

		private string _IFC_GUID;

		private bool _isIfcElement;

		private InsertElementData _iFCElementData;

		public LinePoints LocationLine;

		public HermiteSplineLine HermiteSpline;

		private ElementCategory _elementCategory;

		private string _systemClassification;

		private string _systemTypeName;

		private string _systemName;

		private double _insulationThickness;

		public List<ParameterInfo> BidGroupingParameters;

		public List<ParameterInfo> ExportParameters;

		public List<ParameterInfo> ParametersForCopy;

		public string IFC_GUID
		{
			get
			{
				return _IFC_GUID;
			}
			set
			{
				_IFC_GUID = value;
			}
		}

		public bool IsIFCElement
		{
			get
			{
				return _isIfcElement;
			}
			set
			{
				_isIfcElement = value;
			}
		}

		public InsertElementData IFCElementData
		{
			get
			{
				return _iFCElementData;
			}
			set
			{
				_iFCElementData = value;
			}
		}

		public ElementCategory ElementCategory
		{
			get
			{
				return _elementCategory;
			}
			set
			{
				_elementCategory = value;
			}
		}

		public string SystemClassification
		{
			get
			{
				return _systemClassification;
			}
			set
			{
				_systemClassification = value;
			}
		}

		public string SystemTypeName
		{
			get
			{
				return _systemTypeName;
			}
			set
			{
				_systemTypeName = value;
			}
		}

		public string SystemTypeUID { get; set; }

		public string SystemName
		{
			get
			{
				return _systemName;
			}
			set
			{
				_systemName = value;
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

		/// <summary>
		/// Keeps -1 when no element is given or its category is a structural opening category,
		/// because both constructors skip HangersManager.GetShape in those cases.
		/// </summary>
		public int ProfileShape = -1;

		public CuttingElement()
		{
		}

		public CuttingElement(Element el) : base(el)
		{
			ProfileShape = -1;
			if (el != null)
			{
				Category = new CategoryInfo(el);
				try
				{
					_ = SystemClassification;
					_ = SystemName;
					_ = SystemTypeName;
				}
				catch
				{
				}
				// A missing category maps to -1 before the lookup, so an element without a
				// category is treated as non-structural and still gets shape and system data.
				if (!GlobalParametersOpenings.StructuralOpeningCategories.Contains(el?.Category?.Id.IntegerValue ?? (-1)))
				{
					// This constructor passes isHost false, while the constructor that takes a
					// DocumentInfo passes true, so the same element can get a different shape
					// depending on which constructor built it.
					ProfileShape = (int)HangersManager.GetShape(el, isHost: false);
					AssignMepSystemData();
				}
			}
		}

		public CuttingElement(Element el, DocumentInfo pipeDocument) : base(el)
		{
			ProfileShape = -1;
			if (el != null)
			{
				// The single-argument base constructor does not set DocInfo, so it is assigned
				// here from the pipe document.
				DocInfo = pipeDocument;
				Category = new CategoryInfo(el);
				if (!GlobalParametersOpenings.StructuralOpeningCategories.Contains(el?.Category?.Id.IntegerValue ?? (-1)))
				{
					ProfileShape = (int)HangersManager.GetShape(el, isHost: true);
					AssignMepSystemData();
				}
			}
		}

		/// <summary>
		/// Replaces BidGroupingParameters with the common list followed by the mechanical list,
		/// then fills each entry from elementInfo whose name matches one of the fourteen names
		/// below; entries with other names keep the value the constants gave them.
		/// </summary>
		public void CollectBidGroupingParameters(ElementInfoCS elementInfo)
		{
			BidGroupingParameters = BidDataBidGroupingConstants.GetBidGroupingCommonParameterInfos();
			BidGroupingParameters.AddRange(BidDataBidGroupingConstants.GetBidGroupingMechanicalParameterInfos());
			foreach (ParameterInfo bidGroupingParameter in BidGroupingParameters)
			{
				if (bidGroupingParameter.Name == "Mark")
				{
					bidGroupingParameter.Value = elementInfo.Mark;
					continue;
				}
				if (bidGroupingParameter.Name == "Type Mark")
				{
					bidGroupingParameter.Value = elementInfo.TypeMark;
					continue;
				}
				if (bidGroupingParameter.Name == "Document")
				{
					bidGroupingParameter.Value = elementInfo.Document;
					continue;
				}
				if (bidGroupingParameter.Name == "Id")
				{
					// Id is stored as text here and parsed back in
					// AssignBidGroupingParametersForElementInfoCS, so the two methods must keep
					// the same names to round-trip.
					bidGroupingParameter.Value = elementInfo.Id.ToString();
					continue;
				}
				if (bidGroupingParameter.Name == "Category")
				{
					bidGroupingParameter.Value = elementInfo.Category;
					continue;
				}
				if (bidGroupingParameter.Name == "Phase")
				{
					bidGroupingParameter.Value = elementInfo.Phase;
					continue;
				}
				if (bidGroupingParameter.Name == "Family")
				{
					bidGroupingParameter.Value = elementInfo.Family;
					continue;
				}
				if (bidGroupingParameter.Name == "Type")
				{
					bidGroupingParameter.Value = elementInfo.Type;
					continue;
				}
				if (bidGroupingParameter.Name == "Level")
				{
					bidGroupingParameter.Value = elementInfo.Level;
					continue;
				}
				if (bidGroupingParameter.Name == "System Name")
				{
					bidGroupingParameter.Value = elementInfo.SystemName;
					continue;
				}
				if (bidGroupingParameter.Name == "System Type")
				{
					bidGroupingParameter.Value = elementInfo.SystemType;
					continue;
				}
				if (bidGroupingParameter.Name == "Space Name")
				{
					bidGroupingParameter.Value = elementInfo.SpaceName;
					continue;
				}
				if (bidGroupingParameter.Name == "Space Number")
				{
					bidGroupingParameter.Value = elementInfo.SpaceNumber;
					continue;
				}
				if (bidGroupingParameter.Name == "Zone Name")
				{
					bidGroupingParameter.Value = elementInfo.ZoneName;
				}
			}
		}

		/// <summary>
		/// Fills ParametersForCopy with the element's parameters in the fixed group whose names
		/// start with "##", keeping only those whose value is not blank; with none found, the
		/// previous list stays as it was.
		/// </summary>
		public void CollectAdditionalParametersWhichStartWith()
		{
			try
			{
				List<Autodesk.Revit.DB.Parameter> list = ParameterUtils.GetParametersInGroupWhichStartWith(oElement, unchecked((BuiltInParameterGroup)(-5000165)), "##");
				if (!CollectionUtils.IsNullOrEmptyIList(list))
				{
					// The new list is assigned before the loop, so an exception partway through
					// leaves a partly filled list that the empty catch does not undo.
					ParametersForCopy = new List<ParameterInfo>();
					{
						foreach (Autodesk.Revit.DB.Parameter item in list)
						{
							ParameterInfo parameterInfo = new ParameterInfo(item, getValue: true);
							if (parameterInfo != null && !string.IsNullOrWhiteSpace(parameterInfo.Value))
							{
								ParametersForCopy.Add(parameterInfo);
							}
						}
						return;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the stored bid grouping values back onto elementInfo by name and does nothing if
		/// Collect has not filled the list or it is empty.
		/// </summary>
		public void AssignBidGroupingParametersForElementInfoCS(ElementInfoCS elementInfo)
		{
			if (CollectionUtils.IsNullOrEmpty(BidGroupingParameters))
			{
				return;
			}
			foreach (ParameterInfo bidGroupingParameter in BidGroupingParameters)
			{
				if (bidGroupingParameter.Name == "Mark")
				{
					elementInfo.Mark = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Type Mark")
				{
					elementInfo.TypeMark = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Document")
				{
					elementInfo.Document = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Id")
				{
					int result = -1;
					// For example "512" sets Id to 512, while an empty or non-numeric value such
					// as "abc" falls back to this element's own Id.
					if (int.TryParse(bidGroupingParameter.Value, out result))
					{
						elementInfo.Id = result;
					}
					else
					{
						elementInfo.Id = base.Id;
					}
					continue;
				}
				if (bidGroupingParameter.Name == "Category")
				{
					elementInfo.Category = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Phase")
				{
					elementInfo.Phase = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Family")
				{
					elementInfo.Family = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Type")
				{
					elementInfo.Type = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Level")
				{
					elementInfo.Level = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "System Name")
				{
					elementInfo.SystemName = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "System Type")
				{
					elementInfo.SystemType = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Space Name")
				{
					elementInfo.SpaceName = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Space Number")
				{
					elementInfo.SpaceNumber = bidGroupingParameter.Value;
					continue;
				}
				if (bidGroupingParameter.Name == "Zone Name")
				{
					elementInfo.ZoneName = bidGroupingParameter.Value;
				}
			}
		}

		/// <summary>
		/// Returns false with no attached element, otherwise the result of the width and height
		/// check on it.
		/// </summary>
		public bool HasWHParams()
		{
			bool result = false;
			if (oElement != null)
			{
				result = CommonOpening.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(oElement);
			}
			return result;
		}

		/// <summary>
		/// Sets LocationLine only when the element has a straight location curve, and leaves the
		/// earlier value in place on failure or on a non-line location.
		/// </summary>
		public void ExtractLocationLine()
		{
			try
			{
				Autodesk.Revit.DB.Line locationCurveLine = LocationUtils.GetLocationCurveLine(oElement);
				if (locationCurveLine != null)
				{
					LocationLine = new LinePoints(locationCurveLine);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Called by both element constructors. Classification and name are always overwritten, but
		/// the type name and UniqueId only change when a system type is found.
		/// </summary>
		public void AssignMepSystemData()
		{
			if (oElement != null)
			{
				SystemClassification = MepSystemUtils.GetSystemClassification(oElement);
				SystemName = MepSystemUtils.GetSystemName(oElement);
				Autodesk.Revit.DB.Element systemType = MepSystemUtils.GetSystemType(oElement);
				if (systemType != null)
				{
					SystemTypeName = systemType.Name;
					SystemTypeUID = systemType.UniqueId;
				}
			}
		}
	}
}
