using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// MepCurve and its splited parts
    /// </summary>
    public class SplitedMepCurveInfo
    {
        /// <summary>
        /// Main / enire size curve
        /// </summary>
        public MEPCurve mainMepCurve;
        /// <summary>
        /// Seriziable start point of main pipe
        /// </summary>
        public PelreLiaCutPoint mainMepCurveStartP;
        /// <summary>
        /// Seriziable end point of main pipe
        /// </summary>
        public PelreLiaCutPoint mainMepCurveEndP;
        /// <summary>
        /// Splits if element is seted-up like that. Changed elements from Insert opening / .
        /// </summary>
        public List<MEPCurve> splitedParts = new List<MEPCurve>();
        /// <summary>
        /// Main constructor
        /// </summary>
        public SplitedMepCurveInfo()
        {

        }

        /// <summary>
        /// Construktor for main curve
        /// </summary>
        /// <param name="mainCurve"></param>
        public SplitedMepCurveInfo(MEPCurve mainCurve)
        {
            // Expects a curve-based element. A Location that is not a LocationCurve makes the cast
            // null, and the next line throws.
            mainMepCurve = mainCurve;
            Curve curve = (mainCurve.Location as LocationCurve).Curve;
            // End 0 and end 1 of the location curve become the start and end points.
            this.mainMepCurveStartP = new PelreLiaCutPoint(CurveUtils.GetEndPoint(curve, 0));
            this.mainMepCurveEndP = new PelreLiaCutPoint(CurveUtils.GetEndPoint(curve, 1));

        }
        /// <summary>
        /// Add split part to main/entire curve.
        /// </summary>
        /// <param name="split"></param>
        public void AddSplit(MEPCurve split)
        {
            splitedParts.Add(split);
        }

        /// <summary>
        /// Timkes a MEP curve based on a e.g. opening/foundation location point
        /// </summary>
        /// <param name="point">Opening/foundation location point_</param>
        /// <returns></returns>
        public MEPCurve GetPipeByPointOnLocationLine(XYZ point)
        {
            // Checks the main curve first, then the parts in insertion order. The first curve
            // within the 0.001 tolerance wins, so a point at a shared end resolves to the earlier
            // curve. Returns null when nothing matches.
            if (CurveUtils.IsOnCurve((this.mainMepCurve.Location as LocationCurve).Curve, point, 0.001))
            {
                return mainMepCurve;
            }
            else
            {
                foreach (MEPCurve splitedPart in this.splitedParts)
                {
                    if (CurveUtils.IsOnCurve((splitedPart.Location as LocationCurve).Curve, point, 0.001))
                    {
                        return splitedPart;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Fills in or updates the contect of a / all splithed mep pipe/s
        /// </summary>
        /// <param name="splitedMepCurvesInfo">main list</param>
        /// <param name="splitedMepCurveInfo">new splited mep pipe</param>
        public static void UpdateAddSplitParts(ref List<SplitedMepCurveInfo> splitedMepCurvesInfo, SplitedMepCurveInfo splitedMepCurveInfo)
        {
            // A null info is ignored. A null list is created, and the caller sees it through ref.
            if ((splitedMepCurveInfo != null))
            {
                if ((splitedMepCurvesInfo == null))
                {
                    splitedMepCurvesInfo = new List<SplitedMepCurveInfo>();
                }

                bool exists = false;
                foreach (SplitedMepCurveInfo spm in splitedMepCurvesInfo)
                {
                    // Matches on both Id and UniqueId. On a match the part list is replaced by the
                    // new one, not merged.
                    if ((spm != null) && (spm.mainMepCurve != null) &&
                        spm.mainMepCurve.Id.IntegerValue == splitedMepCurveInfo.mainMepCurve.Id.IntegerValue &&
                        spm.mainMepCurve.UniqueId == splitedMepCurveInfo.mainMepCurve.UniqueId)
                    {
                        spm.splitedParts = splitedMepCurveInfo.splitedParts;
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    splitedMepCurvesInfo.Add(splitedMepCurveInfo);
                }
            }
        }

        /// <summary>
        /// Adds a mep curves (source MEPCurve = /mainCurve/, splited part of the source MEPCURVE = /splitPart/)
        /// </summary>
        /// <param name="splitedMepCurvesInfo">container/list</param>
        /// <param name="mainCurve">main source mep curve</param>
        /// <param name="splitPart">splited part of the source MEPCURVE</param>
        public static void AddSplitPart(ref List<SplitedMepCurveInfo> splitedMepCurvesInfo, MEPCurve mainCurve, MEPCurve splitPart)
        {
            // Nothing happens when either curve is null, and the list is then left as given, even
            // if null.
            if ((mainCurve != null) && (splitPart != null))
            {
                if ((splitedMepCurvesInfo == null))
                {
                    splitedMepCurvesInfo = new List<SplitedMepCurveInfo>();
                }

                // Appends to the first entry with the same main curve, without checking for
                // duplicate parts. With no such entry, a new one is added.
                foreach (SplitedMepCurveInfo spm in splitedMepCurvesInfo)
                {
                    if ((spm != null) && (spm.mainMepCurve != null) &&
                         spm.mainMepCurve.Id.IntegerValue == mainCurve.Id.IntegerValue &&
                        spm.mainMepCurve.UniqueId == mainCurve.UniqueId)
                    {
                        spm.AddSplit(splitPart);
                        return;
                    }
                }

                SplitedMepCurveInfo newInfo = new SplitedMepCurveInfo(mainCurve);
                newInfo.AddSplit(splitPart);
                splitedMepCurvesInfo.Add(newInfo);
            }
        }

        /// <summary>
        /// Gets the source/entire/parent curve and its splitted parts
        /// </summary>
        /// <param name="splitedMepCurvesInfo"></param>
        /// <param name="mainCurve"></param>
        /// <returns>Returns the source MEPCurve in a SplitedMepCurveInfo container</returns>
        public static SplitedMepCurveInfo GetSplitedMepCurveInfo(List<SplitedMepCurveInfo> splitedMepCurvesInfo, MEPCurve mainCurve)
        {
            // Never returns null for a non-null curve. If nothing matches, a new info with no
            // parts is returned, and it is not added to the list.
            SplitedMepCurveInfo smcr = null;

            try
            {
                if ((mainCurve != null) && (splitedMepCurvesInfo != null) && (splitedMepCurvesInfo.Count > 0))
                {
                    foreach (SplitedMepCurveInfo spm in splitedMepCurvesInfo)
                    {
                        if ((spm != null) && (spm.mainMepCurve != null) && spm.mainMepCurve.Id.IntegerValue == mainCurve.Id.IntegerValue &&
                                 spm.mainMepCurve.UniqueId == mainCurve.UniqueId)
                        {
                            smcr = spm;
                            break;
                        }
                    }
                }
            }
            catch { }

            // Lookup errors are swallowed and end here, so a failed search also yields a new info.
            if ((smcr == null) && (mainCurve != null))
            {
                smcr = new SplitedMepCurveInfo(mainCurve);
            }

            return smcr;

        }
    }
}
