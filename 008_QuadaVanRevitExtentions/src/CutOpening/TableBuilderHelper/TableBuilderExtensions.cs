/*
 * Prepares DataTable rows that describe cut-opening element pairs for grid display, and extracts
 * pair data back out of grids. Each Add...Data method first ensures its string columns exist. It
 * then gives each row whose element info resolves a fresh pseudo-UID and the pair GUID, and the
 * reader and modify variants also fill text cells from the ElementPair. Modify rows are filled in
 * a fixed order: pair values first, then values read from an existing opening element overwrite
 * them, then the calculated elevation. Lengths become display strings in the document's units
 * through MyUnit. The lookup helpers swallow exceptions and return an empty list or null instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.BIDGUI.Utils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;


using QuadaVan.Revit.Extentions.Common.Enums;
using UnitType = Autodesk.Revit.DB.UnitType;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening.TableBuilderHelper
{
    /// <summary>
    /// Holds only static helpers that share no state between calls.
    /// </summary>
    public class TableBuilderExtensions
    {
        /// <summary>
        /// The reader layout is the GUID columns plus the general caption columns; columns are
        /// added even when the table has no rows.
        /// </summary>
        public static void AddReadHtmlMainOpeningsData(DataTable dt, Document doc)
        {
            if (dt != null)
            {
                AddReaderAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        // Rows whose element info cannot be resolved are skipped, and their added
                        // cells stay DBNull.
                        var elementInfo = r.GetElementInfoFromDataGridRow(null, false);

                        if (elementInfo != null)
                        {
                            //Добавление PsudoUID
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            //Добавление Guid пары
                            r[Constants.ColumnName_PairGuid] = (elementInfo.AdditionalData as ElementPair).PairGuid;


                            // Captions are filled only when the additional element is a
                            // CuttingElement and the attached data is an ElementPair; other rows
                            // get just the two GUID cells.
                            if (elementInfo.AdditionalElement is CuttingElement)
                            {
                                var pair = elementInfo.AdditionalData as ElementPair;

                                if (elementInfo.AdditionalElement is CuttingElement && pair != null)
                                {
                                    FillGeneralOpeningsData(doc, r, pair);
                                }
                            }


                        }


                    }
                }




            }
        }

        /// <summary>
        /// Structural tables get only the two GUID columns and no opening captions.
        /// </summary>
        public static void AddStructuralOpeningsData(DataTable dt, Document doc)
        {
            if (dt != null)
            {
                AddGuidsAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        var elementInfo = r.GetElementInfoFromDataGridRow(null, false);

                        if (elementInfo != null)
                        {

                            //Добавление PsudoUID
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            //Добавление Guid пары
                            r[Constants.ColumnName_PairGuid] = (elementInfo.AdditionalData as ElementPair).PairGuid;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Uses the widest column layout, which adds calculated elevation and opening level to the
        /// reader columns.
        /// </summary>
        public static void AddMainOpeningsData(DataTable dt, Document doc)
        {
            if (dt != null)
            {
                AddModifyAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        var elementInfo = r.GetElementInfoFromDataGridRow(null, false);

                        if (elementInfo != null)
                        {
                            //Добавление PsudoUID
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            //Добавление Guid пары
                            r[Constants.ColumnName_PairGuid] = (elementInfo.AdditionalData as ElementPair).PairGuid;


                            if (elementInfo.AdditionalElement is CuttingElement)
                            {
                                var pair = elementInfo.AdditionalData as ElementPair;

                                if (elementInfo.AdditionalElement is CuttingElement && pair != null)
                                {

                                    // Order matters here: FillGeneralOpeningsData writes the
                                    // pair's own values first. When the pair's element is an
                                    // opening, RefillModifyOpeningsDataByOpening then overwrites
                                    // shape, mark, offsets and level with that element's
                                    // parameters. FillModifyOpeningData runs last for every row.
                                    FillGeneralOpeningsData(doc, r, pair);
                                    if (ElementPair.IsOpening(pair.oElement))
                                    {

                                        RefillModifyOpeningsDataByOpening(r, pair);
                                    }
                                    FillModifyOpeningData(doc, r, pair);

                                }
                            }


                        }

                    }
                }
            }
        }



        /// <summary>
        /// Enum values are written as their descriptions, and lengths stored in API internal units
        /// are converted to visible strings in the document's units. Diameter, width and height are
        /// written for every shape, while the conditional cells below keep whatever they held
        /// before.
        /// </summary>
        public static void FillGeneralOpeningsData(Document doc, DataRow r, ElementPair pair)
        {
             r["globalCaptionOpeningShape"] = pair.CurrentElementForm.GetDescription();

            r["globalCaptionOpeningDimensionsType"] = pair.OpeningDimensionsType.GetDescription();

            r["globalCaptionCutOffset"] =  MyUnit.ConvertFromApiToVisibleStringValue(pair.CutOffset, doc, UnitType.UT_Length);
            // Depth offset applies only when the cutting element is in the Beams category; for
            // other categories the cell keeps its previous value.
            if (pair.CuttingElement.ElementCategory == ElementCategory.Beams)
            {
                r["globalCaptionDepthOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.DepthOffset, doc, UnitType.UT_Length);

            }

            // Round openings have no top or bottom additional cut offset, so those cells are left
            // untouched for them.
            if (pair.CurrentElementForm != OpeningShape.Round)
            {
                r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalTopCutOffset, doc, UnitType.UT_Length);
                r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalBottomCutOffset, doc, UnitType.UT_Length);
            }



            r["globalCaptionDiameterConstant"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningDiameterConst, doc, UnitType.UT_Length);

            r["globalCaptionOpeningWidth"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningWidthConst, doc, UnitType.UT_Length);

            r["globalCaptionOpeningHeight"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningHeightConst, doc, UnitType.UT_Length);

            r["globalCaptionMarking"] = pair.MarkingValue;

            r["globalElevationCalculationType"] = pair.ElevationSystem.GetDescription();

            r["globalElevationCalculationPosition"] = pair.ElevationPosition.GetDescription();



        }



        /// <summary>
        /// Writes the elevation read from the pair's element when that parameter exists.
        /// </summary>
        public static void FillModifyOpeningData(Document doc, DataRow r, ElementPair pair)
        {
            if (pair.oElement != null)
            {

                var p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);

                if (p != null)
                {
                    r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                }

            }

            // The exported parameter list is placed in the row only when neither the cutting
            // element nor the pair has a Revit element attached.
            if (pair.CuttingElement.oElement == null && pair.oElement == null)
            {
                r["ParameterInfoList"] = pair.CuttingElement.ExportParameters;
            }


        }

        /// <summary>
        /// Units come from the opening element's own document, since no document is passed in. Each
        /// parameter is optional: a missing one leaves the value written earlier from the pair.
        /// </summary>
        public static void RefillModifyOpeningsDataByOpening(DataRow r, ElementPair pair)
        {
            if (pair.oElement != null)
            {

                var doc = pair.oElement.Document;

                var p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);

                if (p != null)
                {
                    r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                }


                p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningShape);
                // Shape, mark and level are copied as the parameter's string value, so they show
                // the element's own text rather than the enum description.
                if (p != null)
                {
                    r["globalCaptionOpeningShape"] = p.GetParameterValueString();
                }


                p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningMark);
                if (p != null)
                {
                    r["globalCaptionMarking"] = p.GetParameterValueString();
                }

                p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningLevel);
                if (p != null)
                {
                    r["globalCaptionOpeningLevel"] = p.GetParameterValueString();
                }


                p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                // Offsets are taken only from Double parameters; a parameter of any other storage
                // type is ignored, and the pair-derived cell remains.
                if (p != null && p.StorageType == StorageType.Double)
                {
                    r["globalCaptionCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                }


                p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                if (p != null && p.StorageType == StorageType.Double)
                {
                    r["globalCaptionDepthOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                }

                // Same round-shape rule as in FillGeneralOpeningsData: top and bottom offsets are
                // read only for non-round openings.
                if (pair.CurrentElementForm != OpeningShape.Round)
                {

                    p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                    if (p != null && p.StorageType == StorageType.Double)
                    {
                        r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                    }

                    p = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                    if (p != null && p.StorageType == StorageType.Double)
                    {
                        r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(p.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                    }
                }

            }


        }


        /// <summary>
        /// Adds only the columns that are missing, so calling it again on the same table changes
        /// nothing. The layouts nest: the modify columns include the reader columns, which include
        /// these two.
        /// </summary>
        private static void AddGuidsAdditionalColumns(DataTable dt)
        {
            if (!dt.Columns.Contains("COPseudoUID"))
            {
                dt.Columns.Add("COPseudoUID", typeof(string));
            }

            if (!dt.Columns.Contains(Constants.ColumnName_PairGuid))
            {
                dt.Columns.Add(Constants.ColumnName_PairGuid, typeof(string));
            }







        }




        /// <summary>
        /// All caption columns are strings, because the fill methods store formatted display text
        /// rather than numbers.
        /// </summary>
        private static void AddReaderAdditionalColumns(DataTable dt)
        {
            AddGuidsAdditionalColumns(dt);








            if (!dt.Columns.Contains("globalCaptionOpeningShape"))
            {
                dt.Columns.Add("globalCaptionOpeningShape", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionOpeningDimensionsType"))
            {
                dt.Columns.Add("globalCaptionOpeningDimensionsType", typeof(string));
            }


            if (!dt.Columns.Contains("globalCaptionCutOffset"))
            {
                dt.Columns.Add("globalCaptionCutOffset", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
            {
                dt.Columns.Add("globalCaptionAdditionalTopCutOffset", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
            {
                dt.Columns.Add("globalCaptionAdditionalBottomCutOffset", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionDepthOffset"))
            {
                dt.Columns.Add("globalCaptionDepthOffset", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionDiameterConstant"))
            {
                dt.Columns.Add("globalCaptionDiameterConstant", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionOpeningWidth"))
            {
                dt.Columns.Add("globalCaptionOpeningWidth", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionOpeningHeight"))
            {
                dt.Columns.Add("globalCaptionOpeningHeight", typeof(string));
            }


            if (!dt.Columns.Contains("globalCaptionMarking"))
            {
                dt.Columns.Add("globalCaptionMarking", typeof(string));
            }

            if (!dt.Columns.Contains("globalElevationCalculationType"))
            {
                dt.Columns.Add("globalElevationCalculationType", typeof(string));
            }

            if (!dt.Columns.Contains("globalElevationCalculationPosition"))
            {
                dt.Columns.Add("globalElevationCalculationPosition", typeof(string));
            }

            
         




        }



        /// <summary>
        /// Extends the reader layout with the two columns that only the modify path fills.
        /// </summary>
        private static void AddModifyAdditionalColumns(DataTable dt)
        {
            AddReaderAdditionalColumns(dt);





            if (!dt.Columns.Contains("globalCalculatedElevation"))
            {
                dt.Columns.Add("globalCalculatedElevation", typeof(string));
            }

            if (!dt.Columns.Contains("globalCaptionOpeningLevel"))
            {
                dt.Columns.Add("globalCaptionOpeningLevel", typeof(string));
            }


        }


        /// <summary>
        /// Извлекает уникальные значения Guid пар
        /// </summary>
        public static List<string> GetDistinctPairGuids(DataTable dt)
        {
            // Skips null, DBNull and blank values, and removes duplicates with case-sensitive
            // string equality. For example, the values "a", "", "a", "b" give two entries, a and
            // b. A null table or a table without the column gives an empty list.
            var retVal = new List<string>();

            try
            {
                if (dt != null && dt.Columns.Contains(Constants.ColumnName_PairGuid))
                {
                    retVal = dt.AsEnumerable().Where(r => r[Constants.ColumnName_PairGuid] != null && !(r[Constants.ColumnName_PairGuid] is DBNull) && !string.IsNullOrWhiteSpace(r[Constants.ColumnName_PairGuid].ToString())).Select(r => r[Constants.ColumnName_PairGuid].ToString()).Distinct().ToList();
                }
            }
            catch
            {


            }

            return retVal;

        }


        /// <summary>
        /// Извлекает уникальные значения Guid пар
        /// </summary>
        public static List<string> GetDistinctPairGuids(DataGridView dgv)
        {
            var retVal = new List<string>();

            try
            {
                // The grid source may be a DataView or a DataTable. Any other source makes the
                // cast null, and the resulting exception is caught, giving an empty list.
                var dv = dgv.DataSource as DataView;
                if (dv == null) dv = (dgv.DataSource as DataTable).DefaultView;

                // Reads every row of the underlying table, so rows hidden by the view's filter are
                // counted too.
                if (dv != null && dv.Table != null && dv.Table.Columns.Contains(Constants.ColumnName_PairGuid))
                {
                    retVal = dv.Table.AsEnumerable().Where(r => r[Constants.ColumnName_PairGuid] != null && !(r[Constants.ColumnName_PairGuid] is DBNull) && !string.IsNullOrWhiteSpace(r[Constants.ColumnName_PairGuid].ToString())).Select(r => r[Constants.ColumnName_PairGuid].ToString()).Distinct().ToList();






                }




            }
            catch
            {


            }

            return retVal;

        }


        /// <summary>
        /// Извлекает уникальные значения Guid пар
        /// </summary>
        public static List<string> GetDistinctPairGuids(List<DataGridViewRow> dgvRows)
        {

            var retVal = new List<string>();

            try
            {
                if (!dgvRows.IsNullOrEmpty())
                {
                    // A row without a pair GUID cell makes the Cells lookup throw; the catch then
                    // returns an empty list for the whole call.
                    retVal = dgvRows.Where(r => r.Cells[Constants.ColumnName_PairGuid].Value != null && !(r.Cells[Constants.ColumnName_PairGuid].Value is DBNull) && !string.IsNullOrWhiteSpace(r.Cells[Constants.ColumnName_PairGuid].Value.ToString())).Select(r => r.Cells[Constants.ColumnName_PairGuid].Value.ToString()).Distinct().ToList();
                }
            }
            catch
            {


            }

            return retVal;

        }



        /// <summary>
        /// Returns the first row whose additional element has exactly the given runtime type; a
        /// subclass does not match because GetType is compared for equality. Returns null when no
        /// row matches or on any exception.
        /// </summary>
        public static DataRow GetInterferenceElementRow(List<DataRow> rows, Type interferenceElementType)
        {
            try
            {
                if (!rows.IsNullOrEmpty())
                {
                    foreach (var r in rows)
                    {
                        var eInfo = r.GetElementInfoFromDataGridRow(null, false);

                        if (eInfo != null && eInfo.AdditionalElement != null)
                        {

                            if (eInfo.AdditionalElement.GetType() == interferenceElementType) return r;


                        }










                    }


                }


            }
            catch
            {


            }


            return null;


        }



        /// <summary>
        /// Does the same lookup as the DataRow overload, but over grid rows.
        /// </summary>
        public static DataGridViewRow GetInterferenceElementRow(List<DataGridViewRow> rows, Type interferenceElementType)
        {
            try
            {
                if (!rows.IsNullOrEmpty())
                {
                    foreach (var r in rows)
                    {
                        var eInfo = r.GetElementInfoFromDataGridRow(null, false);

                        if (eInfo != null && eInfo.AdditionalElement != null)
                        {

                            if (eInfo.AdditionalElement.GetType() == interferenceElementType) return r;


                        }










                    }


                }


            }
            catch
            {


            }


            return null;


        }



        /// <summary>
        /// Mutates the list in place and keeps only parameters whose BuiltinParam appears in
        /// Constants.ReadElementsPredefinedParameters; an empty or null list is left as is.
        /// </summary>
        public static void FilterOutParameterForReadForm(List<ParameterInfo> parameters)
        {
            try
            {
                if (!parameters.IsNullOrEmpty())
                {
                    parameters.RemoveAll(x => !Constants.ReadElementsPredefinedParameters.Any(p => p == x.BuiltinParam));
                }
            }
            catch
            {


            }
        }


        /// <summary>
        /// Rows without element info or attached data are dropped. If any attached data is not an
        /// ElementPair, Cast throws, the assignment never happens, and the result stays the initial
        /// empty list.
        /// </summary>
        public static List<ElementPair> ExtractElementPairs(List<DataGridViewRow> dgvRows)
        {
            var retVal = new List<ElementPair>();

            try
            {
                if (!dgvRows.IsNullOrEmptyIList())
                {
                    // Element info is resolved up to three times per row, once in each lambda.
                    retVal = dgvRows.Where(x => x.GetElementInfoFromDataGridRow(null, false) != null && x.GetElementInfoFromDataGridRow(null, false).AdditionalData != null).Select(x => x.GetElementInfoFromDataGridRow(null, false).AdditionalData).Cast<ElementPair>().ToList();
                }

            }
            catch
            {


            }


            return retVal;



        }














    }
}
