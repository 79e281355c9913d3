/*
 * Assigns sort-mark numbers to Revit elements and writes the composed mark back to each element.
 * SortMarkElements filters the elements and builds a DataTable with one column per configured
 * parameter plus computed key columns. It optionally sorts the elements, then fills one row per
 * element along with the keys saved by the previous run. NumberTableRows runs once for numbers
 * and, in structural subnumbering mode, again for subnumbers, after which BuildMark joins each
 * row's mark parts and the new keys are saved on the element for the next run. The static
 * CalculatingValue and WritingValue hooks are polled per row so a caller can stop the work.
 */
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.SortMark.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData;
using QuadaVan.Utilities;
using QuadaVan.Utilities.Comparers;
using Autodesk.Revit.DB;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers
{
    /// <summary>
    /// Вспомогательный класс для работы со всеми подготовительными операциями для нумерации
    /// </summary>
    public class SMNumbering
    {
        /// <summary>
        /// Progress hook called before each row is filled, with the element count and the 1-based
        /// row index. Returning true makes SortMarkElements return at once with sortedElements
        /// empty. The default returns false, and being static the hook is shared by all calls.
        /// </summary>
        public static Func<int, int, bool> CalculatingValue = (x, y) =>
        {
            return false;
        };
        /// <summary>
        /// Progress hook for the marking pass, called with the same arguments. Returning true stops
        /// marking, so elements already processed keep their new marks and only they are in
        /// sortedElements.
        /// </summary>
        public static Func<int, int, bool> WritingValue = (x, y) =>
        {
            return false;
        };

        /// <summary>
        /// Numbering of elements
        /// </summary>
        /// <param name="elements">Элементы</param>
        /// <param name="config">Конфигурация нумерации</param>
        /// <param name="sortedElements">Сортированные элементы</param>
        public static void SortMarkElements(List<Element> elements, SMConfig config, out List<Element> sortedElements)
        {
            #region ФИЛЬТРАЦИЯ ЭЛЕМЕНТОВ
            // RemoveAll works on the caller's list, so elements rejected by the filter are gone
            // from it after the call.
            var multiFilter = FilterSortMarkElements.ConstructCompositionFilter(elements, config);
            elements.RemoveAll(x => multiFilter.Belongs(x) == false);
            #endregion
            sortedElements = new List<Element>();
            #region ИЗГОТОВЛЕНИЕ ТАБЛИЦЫ ПАРАМЕТРОВ
            // Collects each parameter once; the table gets one column per entry, so a parameter
            // used for grouping, numbering and the mark still has a single column.
            var prms = new SMParameters();
            prms.AddRangeIfNotContains(config.ParamsGroupBy);
            prms.AddRangeIfNotContains(config.ParamsNumberBy);
            if (config.NumberingType == SMNumberingType.StructuralSubnumberingAndMarking)
            {
                prms.AddRangeIfNotContains(config.ParamsSubNumberBy);
            }
            prms.AddRangeIfNotContains(config.ParamsSortBy);
            foreach (SMMarkPart item in config.Mark)
            {
                prms.AddIfNotContains(item.Parameter);
            }
            // The number, subnumber and mark target parameters need columns too: NumberTableRows
            // writes into the first two, and the marking pass stores the built mark in the third
            // before writing it to the element.
            prms.AddIfNotContains(config.PredefinedParameters.ParameterSortMarkNumber);
            if (config.NumberingType == SMNumberingType.StructuralSubnumberingAndMarking)
            {
                prms.AddIfNotContains(config.PredefinedParameters.ParameterSortMarkSubNumber);
            }
            prms.AddIfNotContains(config.PredefinedParameters.ParameterSortMark);
            var tbl = new DataTable();
            tbl.Columns.Add("Element", typeof(Element));
            foreach (SMParameter parameter in prms)
            {
                // Position parameters get string columns whatever their display type; every other
                // parameter's column type comes from DisplaySystemType.
                if (parameter == config.PredefinedParameters.ParameterPositionMinusZ ||
                    parameter == config.PredefinedParameters.ParameterPositionX ||
                    parameter == config.PredefinedParameters.ParameterPositionMinusX ||
                    parameter == config.PredefinedParameters.ParameterPositionY ||
                    parameter == config.PredefinedParameters.ParameterPositionMinusY ||
                    parameter == config.PredefinedParameters.ParameterPositionZ)
                {
                    tbl.Columns.Add(parameter.ID().Value, typeof(string));
                }
                else
                {
                    tbl.Columns.Add(parameter.ID().Value, parameter.DisplaySystemType());
                }
            }
            #endregion
            #region ДОБАВЛЕНИЕ В ТАБЛИЦУ КОЛОНОК-ЗНАЧЕНИЙ ГРУППИРОВКИ, ПРИСВОЕНИЯ НОМЕРА И ПОДНОМЕРА
            // Builds a DataColumn expression that joins the group-by values with '---', replacing
            // missing values with the text NULL. For IDs p1 and p2 this gives ISNULL([p1],'NULL')
            // + '---' + ISNULL([p2],'NULL'), so rows sharing both values get the same key. With no
            // group-by parameters the expression stays empty, the column is not computed, and
            // every row falls into one group in NumberTableRows.
            string expresion = "";
            foreach (SMParameter parameter in config.ParamsGroupBy)
            {
                if (!string.IsNullOrEmpty(expresion))
                {
                    expresion += " + '---' + ";
                }
                expresion += "ISNULL([" + parameter.ID().Value + "],'NULL')";
            }
            tbl.Columns.Add("SortMarkGroupID", typeof(string), expresion);
            expresion = "";
            // Same key construction for the number-by parameters; rows in one group with equal
            // keys receive the same number.
            foreach (SMParameter parameter in config.ParamsNumberBy)
            {
                if (!string.IsNullOrEmpty(expresion))
                {
                    expresion += " + '---' + ";
                }
                expresion += "ISNULL([" + parameter.ID().Value + "],'NULL')";
            }
            tbl.Columns.Add("SortMarkNumberID", typeof(string), expresion);
            if (config.NumberingType == SMNumberingType.StructuralSubnumberingAndMarking)
            {
                // The subgroup key is the group key plus the number key, so subnumbers restart for
                // each distinct number inside each group.
                string expresion1 = "ISNULL([SortMarkGroupID],'NULL') + '---' + ISNULL([SortMarkNumberID],'NULL')";
                tbl.Columns.Add("SortMarkSubGroupID", typeof(string), expresion1);
                string expresion2 = "";
                foreach (SMParameter parameter in config.ParamsSubNumberBy)
                {
                    if (!string.IsNullOrEmpty(expresion2))
                    {
                        expresion2 += " + '---' + ";
                    }
                    expresion2 += "ISNULL([" + parameter.ID().Value + "],'NULL')";
                }
                tbl.Columns.Add("SortMarkSubNumberID", typeof(string), expresion2);
            }
            #endregion
            #region ИТОГОВЫЕ КОЛОНКИ
            // Maps each key and result column to the column holding its value from the previous
            // run. The same mapping reads saved values into rows and saves new values after
            // marking, so this run's current values become the next run's Last- values.
            var colsConvert = new Dictionary<string, string>();
            colsConvert["SortMarkGroupID"] = "Last-SortMarkGroupID";
            colsConvert["SortMarkNumberID"] = "Last-SortMarkNumberID";
            colsConvert[config.PredefinedParameters.ParameterSortMarkNumber.ID().Value] = "Last-" + config.PredefinedParameters.ParameterSortMarkNumber.ID().Value;

            if (config.NumberingType == SMNumberingType.StructuralSubnumberingAndMarking)
            {
                colsConvert["SortMarkSubGroupID"] = "Last-SortMarkSubGroupID";
                colsConvert["SortMarkSubNumberID"] = "Last-SortMarkSubNumberID";
                colsConvert[config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value] = "Last-" + config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value;
            }
            foreach (var item in colsConvert.Values)
            {
                tbl.Columns.Add(item, typeof(string));
            }
            tbl.Columns.Add("SortingFieldValueColumn", typeof(string));
            #endregion
            #region ЗАПОЛНЕНИЕ ТАБЛИЦЫ
            #region ЛИНКИ
            // Linked documents come from the first element's document; with no elements the list
            // stays empty.
            var linkedDocuments = new List<Document>();
            if (elements.Count > 0)
            {
                linkedDocuments = elements[0].Document.GetLinkedDocuments();
            }
            #endregion
            var paramReader = new SMParameterReader(elements);
            #region DATA SORTING
            // Rows are added in this order, and NumberTableRows hands out new numbers in row
            // order, so the sort decides which key gets the lower number.
            if (CollectionUtils.IsNullOrEmptyIList(config.ParamsSortBy) == false)
            {
                elements = SortElementsByParams(config, linkedDocuments, paramReader,
                    elements, config.ParamsSortBy,
                    config.DescendingSort ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
            #endregion
            int i = 0;
            foreach (var item in elements)
            {
                // i is 1-based, so the hook sees (total, 1) for the first row.
                i += 1;
                if (CalculatingValue(elements.Count, i)) return;
                var row = tbl.NewRow();
                row["Element"] = item;
                foreach (SMParameter parameter in prms)
                {
                    // Every collected parameter is read, including the number, subnumber and mark
                    // targets, whose values are overwritten later.
                    var val = paramReader.GetParameterValueAsDBValue(item, parameter, config, linkedDocuments);
                    row[parameter.ID().Value] = val;
                }
                #region ЗАПИСЬ ИЗ ПОСЛЕДНЕЙ ЗАГРУЗКИ
                // Previous-run data is stored on the element under a name built from the category
                // and the sort-mark parameter, so different configurations keep separate records.
                // Only the Last- entries present in it are copied; the rest stay DBNull.
                var itemSmdata = SMElementData.Load(item);
                if (itemSmdata != null)
                {
                    var kkey = SMLastSortData.GetName(config.CategoryName, config.PredefinedParameters.ParameterSortMark.InternalName);
                    if (itemSmdata.ContainsKey(kkey))
                    {
                        var lsData = SMLastSortData.DeSerialize(itemSmdata[kkey]);
                        if (lsData != null)
                        {
                            foreach (var ii in colsConvert.Values)
                            {
                                if (lsData.DataItems.ContainsKey(ii))
                                {
                                    row[ii] = lsData.DataItems.GetValue(ii);
                                }
                            }
                        }
                    }
                }
                #endregion
                tbl.Rows.Add(row);
            }
            #endregion
            #region НУМЕРАЦИЯ
            // First pass: numbers each group by number key into the number parameter column,
            // keeping earlier numbers from the Last- columns when NonCompactSorting is set.
            NumberTableRows(tbl, "SortMarkGroupID", "SortMarkNumberID",
                config.PredefinedParameters.ParameterSortMarkNumber.ID().Value,
                config.DoNotNumberTheOnlyItemInGroup,
                config.NonCompactSorting,
                colsConvert["SortMarkGroupID"], colsConvert["SortMarkNumberID"],
                colsConvert[config.PredefinedParameters.ParameterSortMarkNumber.ID().Value]);

            if (config.NumberingType == SMNumberingType.StructuralSubnumberingAndMarking)
            {
                // Second pass: assigns subnumbers within each subgroup key, using the subnumber
                // flag and the subnumber Last- columns.
                NumberTableRows(tbl, "SortMarkSubGroupID", "SortMarkSubNumberID",
                config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value,
                config.DoNotSubNumberTheOnlyItemInGroup,
                config.NonCompactSorting,
                colsConvert["SortMarkSubGroupID"], colsConvert["SortMarkSubNumberID"],
                colsConvert[config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value]);
            }
            #endregion
            #region МАРКИРОВКА
            i = 0;
            foreach (DataRow item in tbl.Rows)
            {
                // An element is added to sortedElements only after its mark and saved data are
                // written; an exception in these steps skips that element and the loop continues
                // with the next row.
                try
                {
                    i += 1;
                    // Uses elements.Count as the total; the table has one row per element in that
                    // list.
                    if (WritingValue(elements.Count, i)) return;

                    // The mark is built after both numbering passes, so number and subnumber parts
                    // already hold their new values.
                    var sm = BuildMark(config.Mark, item);
                    item[config.PredefinedParameters.ParameterSortMark.ID().Value] = sm;
                    Element e = (Element)item["Element"];
                    SMParameterWriter.SetParameterValueFromDBValue(e,
                    config.PredefinedParameters.ParameterSortMark, item[config.PredefinedParameters.ParameterSortMark.ID().Value]);
                    #region ЗАПИСЬ ИЗ ПОСЛЕДНЕЙ ЗАГРУЗКИ
                    // Saves the current value of every key and result column under its Last- name;
                    // the next run loads these into the row for NumberTableRows to compare.
                    var ls = new SMLastSortData(config.CategoryName,
                        config.PredefinedParameters.ParameterSortMark.InternalName);
                    foreach (var itm in colsConvert)
                    {
                        ls.DataItems.Add(new SMLastSortDataItem(itm.Value,
                            SMNumbering.DBValueToString(item[itm.Key])));
                    }
                    var smdata = SMElementData.Load(e);
                    if (smdata == null) smdata = new SMElementData();
                    smdata[ls.GetName()] = ls.Serialize();
                    smdata.Save(e);
                    #endregion
                    sortedElements.Add(e);
                }
                catch { }
            }
            #endregion
        }

        /// <summary>
        /// Orders elements by each sort-by parameter in turn, comparing values as strings with
        /// AlphanumComparatorFast; a null value sorts as an empty string. The descending branch
        /// reads values with GetParameterValueAsDBValue, the ascending branch with
        /// GetParameterValue. Sorting runs lazily inside ToList, so an exception there is caught
        /// and the elements come back in input order.
        /// </summary>
        private static List<Element> SortElementsByParams(SMConfig config, List<Document> linkedDocuments, SMParameterReader reader,
             List<Element> elements, SMParameters paramsSortBy, ListSortDirection sortDir)
        {
            try
            {
                if (sortDir == ListSortDirection.Descending)
                {
                    var sortedElements = elements.OrderByDescending(x => reader.GetParameterValueAsDBValue(
                   x, paramsSortBy[0], config, linkedDocuments)?.ToString() ?? "",
                   new AlphanumComparatorFast<string>(false));
                    for (int i = 1; i < paramsSortBy.Count; i++)
                    {
                        // Copies the loop index so each ThenBy lambda reads its own parameter; the
                        // lambdas run only at ToList, when i already equals paramsSortBy.Count.
                        int index = i;
                        sortedElements = sortedElements.ThenByDescending(x => reader.GetParameterValueAsDBValue(
                       x, paramsSortBy[index], config, linkedDocuments)?.ToString() ?? "",
                       new AlphanumComparatorFast<string>(false));
                    }
                    return sortedElements.ToList();
                }
                else
                {
                    var sortedElements = elements.OrderBy(x => reader.GetParameterValue(
                   x, paramsSortBy[0], config, linkedDocuments)?.ToString() ?? "",
                   new AlphanumComparatorFast<string>(false));
                    for (int i = 1; i < paramsSortBy.Count; i++)
                    {
                        int index = i;
                        sortedElements = sortedElements.ThenBy(x => reader.GetParameterValue(
                       x, paramsSortBy[index], config, linkedDocuments)?.ToString() ?? "",
                       new AlphanumComparatorFast<string>(false));
                    }
                    return sortedElements.ToList();
                }
            }
            catch { }
            return elements;
        }
        /// <summary>
        /// Метод для расчета итогового номера элемента
        /// </summary>
        /// <param name="mark">Маркировка</param>
        /// <param name="row">DataRow</param>
        public static string BuildMark(SMMark mark, DataRow row)
        {
            string sm = "";
            // Parts whose column is DBNull are skipped along with their prefix and suffix, for
            // example a subnumber cleared because it was the only one in its group.
            foreach (SMMarkPart part in mark)
            {
                string val = DBValueToString(row[part.Parameter.ID().Value]);
                if (val != null)
                {
                    // For an integer part with Letters set, the number becomes a letter code, 28
                    // giving AB. A Spaces value above zero then replaces it with the padded
                    // number, so padding wins over letters.
                    if (part.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & part.Letters == true)
                    {
                        val = NumberToLetter(Convert.ToInt32(val));
                    }
                    if (part.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & part.Spaces > 0)
                    {
                        // Numbers are shifted by StartNr: value 3 with StartNr 101 and Spaces 4
                        // gives 3 - 1 + 101 = 103, padded to 0103. A StartNr of 1 leaves the value
                        // unchanged.
                        val = (Convert.ToString(DBValueToInteger(row[part.Parameter.ID().Value]) - 1 + part.StartNr));
                        val = val.PadLeft(part.Spaces, '0');
                    }
                    else if (part.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & part.Letters == false)
                    {
                        val = (Convert.ToString(DBValueToInteger(row[part.Parameter.ID().Value]) - 1 + part.StartNr));
                    }
                    sm += (part.Prefix + val + part.Suffix);
                }
            }
            return sm;
        }

        /// <summary>
        /// Converts a 1-based number to letters like spreadsheet column names: 1 is A, 26 is Z, 27
        /// is AA, and 28 gives NumberToLetter(1) + 'B' = AB. Zero gives an empty string.
        /// </summary>
        private static string NumberToLetter(int number)
        {
            return (number == 0) ? "" : NumberToLetter((number - 1) / 26) + (((char)(65 + (number - 1) % 26))).ToString();
        }

        /// <summary>
        /// Метод для присвоения номеров строкам дататаблицы
        /// </summary>
        /// <param name="table">Таблица</param>
        /// <param name="groupByColumn">Колонка-группировка</param>
        /// <param name="numberByColumn">Колонка-значение</param>
        /// <param name="resultColumn">Колонка-результат</param>
        /// <param name="doNotNumberTheOnlyItemInGroup">Не нумеровать если единственный в группе</param>
        /// <param name="nonCompactSorting">Сохранять номера из последней нумерации</param>
        /// <param name="lastGroupByColumn">Колонка-группировка последней нумерации</param>
        /// <param name="lastNumberByColumn">Колонка-значение последней нумерации</param>
        /// <param name="lastResultColumn">Колонка-результат последней нумерации</param>
        public static void NumberTableRows(DataTable table, string groupByColumn,
            string numberByColumn, string resultColumn, bool doNotNumberTheOnlyItemInGroup,
            bool nonCompactSorting,
            string lastGroupByColumn, string lastNumberByColumn, string lastResultColumn)
        {
            // existTickets maps each group key to its number keys and their assigned numbers;
            // maxValues holds the highest number used per group, so new keys continue after it.
            var existTickets = new Dictionary<string, Dictionary<string, int>>();
            var maxValues = new Dictionary<string, int>();
            // Step one keeps earlier numbers: a row whose group and number keys both match those
            // saved from the previous run takes its previous result. If several such rows share a
            // key, the last one read wins.
            if (nonCompactSorting == true)
            {
                #region 1-ST STEP
                foreach (DataRow row in table.Rows)
                {
                    string group = DBValueToString(row[groupByColumn]) ?? "";
                    string lastGroup = DBValueToString(row[lastGroupByColumn]) ?? "";
                    string num = DBValueToString(row[numberByColumn]) ?? "";
                    string lastNum = DBValueToString(row[lastNumberByColumn]) ?? "";
                    if (group == lastGroup & num == lastNum)
                    {
                        if (!existTickets.ContainsKey(group)) existTickets[group] = new Dictionary<string, int>();
                        if (!Convert.IsDBNull(row[lastResultColumn]))
                        {
                            // The saved result is stored as text and parsed back, so it must be an
                            // integer string.
                            int val = int.Parse(row[lastResultColumn].ToString());
                            existTickets[group][num] = val;
                            if (maxValues.ContainsKey(group))
                            {
                                if (maxValues[group] < val)
                                {
                                    maxValues[group] = val;
                                }
                            }
                            else
                            {
                                maxValues[group] = val;
                            }
                        }
                    }
                }
                #endregion
            }
            #region 2-STEP
            // Step two walks rows in table order and gives each unseen key the next number in its
            // group. Keys a, b, a, c in one group get 1, 2, 1, 3; if step one kept a as 5, b and c
            // get 6 and 7.
            foreach (DataRow row in table.Rows)
            {
                string group = DBValueToString(row[groupByColumn]) ?? "";
                string num = DBValueToString(row[numberByColumn]) ?? "";
                if (!maxValues.ContainsKey(group)) maxValues[group] = 0;
                if (!existTickets.ContainsKey(group)) existTickets[group] = new Dictionary<string, int>();
                // num cannot be null here because of the ?? "" above, so only the key lookup
                // decides.
                if (!existTickets[group].ContainsKey(num) & (num != null))
                {
                    maxValues[group] += 1;
                    existTickets[group][num] = maxValues[group];
                }
            }
            #endregion
            #region 3-STEP
            foreach (DataRow row in table.Rows)
            {
                string group = DBValueToString(row[groupByColumn]) ?? "";
                string num = DBValueToString(row[numberByColumn]) ?? "";
                // When the flag is set and a group has exactly one distinct number key, counting
                // keys kept in step one, the result is set to DBNull so BuildMark drops that part.
                if (doNotNumberTheOnlyItemInGroup & existTickets[group].Count == 1)
                {
                    row[resultColumn] = DBNull.Value;
                }
                else
                {
                    int val = existTickets[group][num];
                    row[resultColumn] = val;
                }
            }
            #endregion
        }

        /// <summary>
        /// Turns DBNull into null so callers can test for a missing value; other values go through
        /// Convert.ToString.
        /// </summary>
        public static string DBValueToString(object value)
        {
            if (Convert.IsDBNull(value))
            {
                return null;
            }
            return Convert.ToString(value);
        }

        /// <summary>
        /// DBNull counts as 0, which in BuildMark would yield StartNr - 1, though BuildMark skips
        /// DBNull parts before calling this.
        /// </summary>
        public static int DBValueToInteger(object value)
        {
            if (Convert.IsDBNull(value))
            {
                return 0;
            }
            return Convert.ToInt32(value);
        }
    }
}
