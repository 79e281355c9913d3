/*
 * Translates ElementChangeType values into what the opening and damper views show: localized
 * captions, text and grid colors, tree node styles, and yes/no checks for changed or undoable
 * states. GetNameForDamper handles a few damper-specific cases and falls back to GetName for the
 * rest, while its list overload joins several changes into one caption. Two static caption sets
 * are built from localization keys that GetName also uses, so captions produced by GetName can be
 * looked up in them. All members are static, and the two sets are the only state held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace  QuadaVan.Revit.Extentions.Common.Openings
{
    public static class ElementChangeTypeUtils
    {
        /// <summary>
        /// Each listed value maps to one localization key. Values that are not listed, such as
        /// INVALID or Deleted, are returned as the enum name from ToString, so
        /// ElementChangeType.INVALID gives "INVALID".
        /// </summary>
        public static string GetName(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.None:
                    return Ac.Mui.Localization.GetString("globalCaptionCreated");
                case ElementChangeType.Delete:
                    return Ac.Mui.Localization.GetString("globalCaptionDelete");
                case ElementChangeType.Add:
                    return Ac.Mui.Localization.GetString("globalCaptionCreateNew");
                case ElementChangeType.ChangePosition:
                    return Ac.Mui.Localization.GetString("globalCaptionChangePosition");
                case ElementChangeType.ChangeDimension:
                    return Ac.Mui.Localization.GetString("globalCaptionChangeDimension");
                // An element that is missing, whether reported as not found in the read file or
                // simply not found, gets the same caption.
                case ElementChangeType.NotFoundInReadFile:
                case ElementChangeType.NotFound:
                    return Ac.Mui.Localization.GetString("globalCaptionNotFoundInXml");
                case ElementChangeType.ChangeForm:
                    return Ac.Mui.Localization.GetString("globalCaptionChangeShape");
                case ElementChangeType.ChangeHost:
                    return Ac.Mui.Localization.GetString("globalCaptionChangeHost");

                case ElementChangeType.ChangeCutOffset:
                    return Ac.Mui.Localization.GetString("globalCaptionChangeCutOffset");
                case ElementChangeType.ChangeInsulationThickness:
                    return Ac.Mui.Localization.GetString("globalCaptionChangeInsulThick");

                case ElementChangeType.Unjoin:
                    return Ac.Mui.Localization.GetString("globalCaptionUnjoin");
                case ElementChangeType.DeletedLinkedWindow:
                    return Ac.Mui.Localization.GetString("globalCaptionLinkedWindowDeleted");
                case ElementChangeType.DeletedLinkedFileInstance:
                    return Ac.Mui.Localization.GetString("globalCaptionLinkedFileInstanceNotFound");
                case ElementChangeType.ChangePositionSize:
                    return Ac.Mui.Localization.GetString("globalCaptionChangePositionAndSize");
                case ElementChangeType.ChangePositionType:
                    return Ac.Mui.Localization.GetString("globalCaptionChangePositionAndType");               
                case ElementChangeType.CuttingElementChangedPosition:
                    return Ac.Mui.Localization.GetString("globalCaptionCuttingElementChangedPosition");
                case ElementChangeType.CuttingElementChangedDimensions:
                    return Ac.Mui.Localization.GetString("globalCaptionCuttingElementChangedDimensions");
                case ElementChangeType.ChangedOpeningType:
                    return Ac.Mui.Localization.GetString("globalCaptionChangedOpeningSymbol");
                case ElementChangeType.ChangedSystemType:
                    return Ac.Mui.Localization.GetString("globalCaptionChangedSystemType");
                case ElementChangeType.ChangedSystemName:
                    return Ac.Mui.Localization.GetString("globalCaptionChangedSystemName");
                case ElementChangeType.ChangedSystemClassification:
                    return Ac.Mui.Localization.GetString("globalCaptionChangedSystemClassification");
                default:
                    return changeType.ToString();
            }
        }

        /// <summary>
        /// Damper views first try these damper-specific captions. None and Add use damper versions
        /// of the created and create-new captions, and every other value is passed on to GetName.
        /// </summary>
        public static string GetNameForDamper(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.Add:
                    return Ac.Mui.Localization.GetString("globalCaptionCreateNewDamper");
                    case ElementChangeType.None:
                    return Ac.Mui.Localization.GetString("globalCaptionCreatedDamper");
                    case ElementChangeType.ChangedConnectedElements:
                    return Ac.Mui.Localization.GetString("globalCaptionChangedConnectedMEPCurves", "Changed MEP curves");
                case ElementChangeType.NotFoundStructuralHost:  
                    return Ac.Mui.Localization.GetString("globalCaptionNotFoundHost");
                case ElementChangeType.INVALID:
                    return Ac.Mui.Localization.GetString("globalCaptionInvalid");
                    
                case ElementChangeType.ChangedType:        
                    return Ac.Mui.Localization.GetString("globalCaptionChangedType");
                case ElementChangeType.Deleted:
                    return Ac.Mui.Localization.GetString("globalCaptionDeleted");
                   
                    case ElementChangeType.NotConnected:     
                    return Ac.Mui.Localization.GetString("globalCaptionNotConnected");
                    
                case ElementChangeType.InvalidChangeType:      
                    return Ac.Mui.Localization.GetString("globalCaptionInvalidChangeType");

                default:
                    return GetName(changeType);
            }
        }

        /// <summary>
        /// Builds one caption for a damper with several changes: the localized change word followed
        /// by comma-separated parts. Position always comes first wherever it appears in the list,
        /// then type and size follow in list order, and a duplicate entry adds its part again. An
        /// empty list gives the created-damper caption, and a null list throws on Count because
        /// nothing here catches it.
        /// </summary>
        internal static string GetNameForDamper(List<ElementChangeType> changes)
        {
            var name = Ac.Mui.Localization.GetString("globalCaptionChange");

            if(changes.Count>0)
            {
                if(changes.Contains(ElementChangeType.ChangePosition))
                {
                    name += " " + Ac.Mui.Localization.GetString("globalCaptionPosition") + ",";

                }
                  
                foreach(var ch in changes)
                {
                    // Position was already added before the loop, so it is skipped here to avoid
                    // listing it twice.
                    if(ch!=ElementChangeType.ChangePosition)
                    {
                        switch (ch)
                        {
                            case ElementChangeType.ChangedType:
                                name += " " + Ac.Mui.Localization.GetString("globalCaptionType") + ",";

                                break;
                            case ElementChangeType.ChangeDimension:
                                
                                name += " " + Ac.Mui.Localization.GetString("globalCaptionSize") + ",";
                                break;
                            // These four states end the method at once with their own caption and
                            // drop any parts already collected. For example, [ChangePosition,
                            // NotConnected] returns only the not-connected caption.
                            case ElementChangeType.INVALID:
                                return Ac.Mui.Localization.GetString("globalCaptionInvalid");

                            case ElementChangeType.NotConnected:
                                return Ac.Mui.Localization.GetString("globalCaptionNotConnected");

                            case ElementChangeType.InvalidChangeType:
                                return Ac.Mui.Localization.GetString("globalCaptionInvalidChangeType");

                            case ElementChangeType.NotFoundStructuralHost:
                                return Ac.Mui.Localization.GetString("globalCaptionNotFoundHost");
                            // These cases, like any value not listed, add nothing, so [Deleted] on
                            // its own returns just the change word.
                            case ElementChangeType.Deleted:
                                break;
                            case ElementChangeType.ChangePositionSize:
                                break;
                            case ElementChangeType.ChangePositionType:
                                break;

                                  
                        }
                    }
                
                }

            }
            else
            {
                return Ac.Mui.Localization.GetString("globalCaptionCreatedDamper");
            }

            // Removes the trailing comma left by the last part. For example, [ChangeDimension,
            // ChangePosition] builds change + " position," + " size," and returns "change
            // position, size" in the localized words.
            if (name.EndsWith(","))
                name = name.Substring(0, name.Length - 1);

            return name;
        }

        /// <summary>
        /// Works like IsChangedChangeType but also treats Add as no change, so a newly added
        /// element does not count as changed; the enum's default value, None and NotFound are
        /// excluded as well.
        /// </summary>
        public static bool IsChangedChangeTypeJoined(ElementChangeType changeType)
        {
            try
            {
                if (changeType == default(ElementChangeType) ||
                    changeType == ElementChangeType.None ||
                    changeType == ElementChangeType.Add ||
                    changeType == ElementChangeType.NotFound )
                    return false;

                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns true for every value except the enum's default value, None and NotFound, so Add
        /// counts as a change here.
        /// </summary>
        public static bool IsChangedChangeType(ElementChangeType changeType)
        {
            try
            {
                if (changeType == default(ElementChangeType) ||
                    changeType == ElementChangeType.None ||
                    changeType == ElementChangeType.NotFound)
                    return false;

                return true;
            }
            catch { }
            return false;
        }

   
        /// <summary>
        /// Red marks deleted, invalid, unconnected or host-missing states, green marks Add, orange
        /// marks moves and unjoins, and blue marks size or type changes. None and every other value
        /// give black.
        /// </summary>
        public static System.Drawing.Color GetColor(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.None :
                    return System.Drawing.Color.Black;

                case ElementChangeType.INVALID :
                case ElementChangeType.Delete :
                case ElementChangeType.Deleted :
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType :
                case ElementChangeType.NotFoundStructuralHost:
                    return System.Drawing.Color.Red;

                case ElementChangeType.Add:
                    return System.Drawing.Color.Green;

                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin :
                    return System.Drawing.Color.Orange;

                case ElementChangeType.ChangeDimension :
                case ElementChangeType.ChangedType:
                    return System.Drawing.Color.Blue;
                default:
                    break;
            }

            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Returns a new style on each call. Only None sets Bold, and values that are not listed
        /// keep the style's defaults. Compared with GetColor, this method also colors
        /// cutting-element, opening-type and system changes.
        /// </summary>
        public static CutOpening.TreeViewNodeStyle GetTreeViewNodeStyle(ElementChangeType changeType)
        {
            var tvNodeStyle = new CutOpening.TreeViewNodeStyle();
            switch (changeType)
            {
                case ElementChangeType.None:
                    tvNodeStyle.Bold = true;
                    tvNodeStyle.TextColor = System.Drawing.Color.Black;
                    break;
                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                    tvNodeStyle.TextColor = System.Drawing.Color.Red;
                    break;
                case ElementChangeType.Add:
                    tvNodeStyle.TextColor = System.Drawing.Color.Green;
                    break;
                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin:

                    tvNodeStyle.TextColor = System.Drawing.Color.Orange;
                    break;
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                case ElementChangeType.CuttingElementChangedPosition:
                case ElementChangeType.CuttingElementChangedDimensions:
                    tvNodeStyle.TextColor = System.Drawing.Color.Blue;
                    break;
                case ElementChangeType.ChangedOpeningType:
                    tvNodeStyle.TextColor = System.Drawing.Color.Brown;
                    break;
                case ElementChangeType.ChangedSystemType:
                case ElementChangeType.ChangedSystemName:
                case ElementChangeType.ChangedSystemClassification:
                    tvNodeStyle.TextColor = System.Drawing.Color.MediumPurple;
                    break;
                default:
                    break;
            }
            return tvNodeStyle;
        }

        /// <summary>
        /// Colors for grouping rows in the data grid. Unlike GetColor, linked-window and
        /// linked-file deletions also count as red here, and any value not listed gets the same
        /// color as Add.
        /// </summary>
        public static System.Drawing.Color GetDataGridViewGroupingColor(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.None:
                    return GlobalColorValues.ResultColor;
                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                case ElementChangeType.DeletedLinkedWindow:
                case ElementChangeType.DeletedLinkedFileInstance:
                    return GlobalColorValues.Red;
                case ElementChangeType.Add:
                    return GlobalColorValues.VirtualRowColor;
                case ElementChangeType.ChangePosition:

                    return GlobalColorValues.Changed;
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangeCutOffset:
                case ElementChangeType.ChangedType:
                case ElementChangeType.CuttingElementChangedPosition:
                case ElementChangeType.CuttingElementChangedDimensions:
                    return GlobalColorValues.SoftBlue;
                case ElementChangeType.ChangedOpeningType:
                    return System.Drawing.Color.Brown;
                case ElementChangeType.ChangedSystemType:
                case ElementChangeType.ChangedSystemName:
                case ElementChangeType.ChangedSystemClassification:
                    return System.Drawing.Color.MediumPurple;
                default:
                    return GlobalColorValues.VirtualRowColor;
            }
        }

        /// <summary>
        /// Returns true only for position, size, shape, cut-offset and opening-type changes; every
        /// other value, including Add and Delete, reports no undo.
        /// </summary>
        public static bool IsUndoAvailable(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.ChangePosition:
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangeForm:
                case ElementChangeType.ChangeCutOffset:
                case ElementChangeType.ChangedOpeningType:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Static initializers run once, when the class is first used, so these sets hold captions
        /// in the language that is active at that moment. The literal "INVALID" matches what
        /// GetName returns for ElementChangeType.INVALID through its ToString default.
        /// </summary>
        public static HashSet<string> NodesWithChanges = new HashSet<string>
        {
            Ac.Mui.Localization.GetString("globalCaptionDelete"),
            Ac.Mui.Localization.GetString("globalCaptionCreateNew"),
            Ac.Mui.Localization.GetString("globalCaptionChangePosition"),
            Ac.Mui.Localization.GetString("globalCaptionChangeDimension"),
            Ac.Mui.Localization.GetString("globalCaptionChangeShape"),
            Ac.Mui.Localization.GetString("globalCaptionChangeHost"),
            Ac.Mui.Localization.GetString("globalCaptionChangeCutOffset"),
            Ac.Mui.Localization.GetString("globalCaptionChangeInsulThick"),
            Ac.Mui.Localization.GetString("globalCaptionUnjoin"),
            "INVALID"
        };

        /// <summary>
        /// The damper set is built the same way. Membership tests compare exact caption strings, so
        /// a caption is found only if it was produced from one of these four keys.
        /// </summary>
        public static HashSet<string> NodesWithChangesForDampers = new HashSet<string>
        {
             Ac.Mui.Localization.GetString("globalCaptionCreateNew"),
            Ac.Mui.Localization.GetString("globalCaptionChangePosition"),
            Ac.Mui.Localization.GetString("globalCaptionChangeDimension"),
            Ac.Mui.Localization.GetString("globalCaptionChangedType")
        };




    }
}
