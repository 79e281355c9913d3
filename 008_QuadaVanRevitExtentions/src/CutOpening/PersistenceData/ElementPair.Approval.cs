/*
 * Holds two helpers. The first copies an elevation position and system onto a pair from its
 * sub-pairs, favouring a rectangular sub-pair and otherwise the most frequent combination.
 * ExportedOpeningApproval carries approval and decline state together with a list of parameter
 * names. Its AssignApprovalParameters writes ParameterInfo values onto a Revit element's Yes/No
 * and text parameters.
 */
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        #region Static Methods

        /// <summary>
        /// Does nothing for a null pair or a null or empty list, and leaves the pair unchanged if
        /// anything throws. Position and system are always taken from the same sub-pair or group,
        /// so they stay consistent.
        /// </summary>
        internal static void DefineElevetionCalculationSystemAndTypeBySubPairs(ElementPair elPair, List<ElementPair> openingPairs)
        {
            try
            {
                if (elPair != null && !CollectionUtils.IsNullOrEmptyIList(openingPairs))
                {
                    if (openingPairs.Any(x => x.CurrentElementForm == OpeningShape.Rectangle))
                    {
                        // Any has already guaranteed a match, so Find returns the first
                        // rectangular sub-pair and cannot give null.
                        var op = openingPairs.Find(x => x.CurrentElementForm == OpeningShape.Rectangle);
                        elPair.ElevationPosition = op.ElevationPosition;
                        elPair.ElevationSystem = op.ElevationSystem;
                    }
                    else
                    {
                        // Groups on position and system together and sorts by ascending group
                        // size, so Last is the largest group. Example: sub-pairs A, A, B give A.
                        // OrderBy is stable, so on a tie the group whose first member appears
                        // latest wins: A, B gives B.
                        var groupedByElevationPos = openingPairs
                            .GroupBy(op => new {
                                op.ElevationPosition, op.ElevationSystem
                            })
                            .OrderBy(openingsByElevetionCalc => openingsByElevetionCalc.Count());
                        elPair.ElevationPosition = groupedByElevationPos.Last().Key.ElevationPosition;
                        elPair.ElevationSystem = groupedByElevationPos.Last().Key.ElevationSystem;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion Static Methods
    }

    /// <summary>
    /// The nine properties follow the same order as the nine names in ApprovalParameterNames.
    /// </summary>
    public class ExportedOpeningApproval
    {
        #region Properties

        public bool Approved
        {
            get; set;
        }
        public string Approved_by
        {
            get; set;
        }

        public string Approval_Comment
        {
            get; set;
        }

        public bool Approval_Comment_Visible
        {
            get; set;
        }

        public bool Comments_Visible
        {
            get; set;
        }

        public bool Declined
        {
            get; set;
        }

        public string Declined_by
        {
            get; set;
        }

        public string Decline_Reason
        {
            get; set;
        }

        public bool Decline_Reason_Visible
        {
            get; set;
        }

        #endregion Properties

        #region Static Methods
        [System.Xml.Serialization.XmlIgnore]
        public static List<string> ApprovalParameterNames = new List<string> {
                GlobalParametersOpenings.ParameterName_Approved,
                GlobalParametersOpenings.ParameterName_Approved_by,
                GlobalParametersOpenings.ParameterName_Approval_Comment,
                GlobalParametersOpenings.ParameterName_Approval_Comment_Visible,
                GlobalParametersOpenings.ParameterName_Comments_Visible,
                GlobalParametersOpenings.ParameterName_Declined,
                GlobalParametersOpenings.ParameterName_Declined_by,
                GlobalParametersOpenings.ParameterName_Decline_Reason,
                GlobalParametersOpenings.ParameterName_Decline_Reason_Visible
        };

        /// <summary>
        /// Each entry's parameter is looked up by its info. If none is found and the name starts
        /// with startsWithSymbol, the first two characters are dropped and the rest trimmed before
        /// a second lookup, so "## Approved" is retried as "Approved". Yes/No parameters get 1 or 0
        /// when Value parses as a boolean such as "true" or "False", and are otherwise left alone.
        /// Text parameters get Value as is, and other types are skipped. Setting parameters needs
        /// an open transaction. Exceptions are swallowed per entry, so later entries are still
        /// written.
        /// </summary>
        internal static void AssignApprovalParameters(Element oElement, List<ParameterInfo> approvalParams, string startsWithSymbol = "##")
        {
            foreach (var projectParameterInfo in approvalParams)
            {
                var tmpName = projectParameterInfo.Name;
                try
                {
                    var oParameter = ParameterInfo.GetParameter(oElement, projectParameterInfo);
                    if (oParameter == null && projectParameterInfo.Name.StartsWith(startsWithSymbol))
                    {
                        projectParameterInfo.Name = projectParameterInfo.Name.Substring(2).Trim();
                        oParameter = ParameterInfo.GetParameter(oElement, projectParameterInfo);
                    }

                    if (oParameter != null)
                    {
                        if (oParameter.Definition.ParameterType == ParameterType.YesNo)
                        {
                            bool boolV;
                            if (bool.TryParse(projectParameterInfo.Value, out boolV))
                            {
                                oParameter.Set(boolV ? 1 : 0);
                            }
                        }
                        else if (oParameter.Definition.ParameterType == ParameterType.Text)
                        {
                            oParameter.Set(projectParameterInfo.Value);
                        }
                    }
                }
                catch
                {
                }
                // Restored outside the try, so the caller's list keeps its original names even
                // when the lookup or the set threw.
                projectParameterInfo.Name = tmpName;
            }
        }
    }

    #endregion Static Methods
}
