/*
 * Extends the shared modify-commands controller with caller-supplied default grouping fields and
 * parameter columns that apply on a first run. GetFilter detects a first run from the saved
 * selection, lets the base build the filter, then seeds and saves the grouping.
 * DefaultColumnsInitialization seeds the columns. Both treat a page whose groupingFileName
 * contains ParametersFileName as the properties page and fall back to base behaviour on other
 * pages.
 */
using System;
using System.Collections.Generic;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls.DataSerializations;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Utilities;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Controllers
{
    public class CommonCommandsController : Modify2CommonCommandsCntroller
    {
        private readonly List<ParameterInfo> _defaultParameterColumns;

        private readonly List<string> _defaulGroupingFields;

        internal string ParametersFileName;

        /// <summary>
        /// Leaves both default lists null, so GetFilter adds no defaults and
        /// DefaultColumnsInitialization never seeds its own columns.
        /// </summary>
        public CommonCommandsController()
        {
        }

        public CommonCommandsController(List<ParameterInfo> DefaultParameterColumns, List<string> DefaulGroupingFields)
        {
            _defaultParameterColumns = DefaultParameterColumns;
            _defaulGroupingFields = DefaulGroupingFields;
        }

        public override void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected)
        {
            var firstRun = false;
            // The saved selection is read before base.GetFilter runs; no saved selection, or one
            // with no fields, counts as a first run.
            var selectedForInitialRun = new ElementFilter
            {
                Fields = new List<Field>(),
                Groups = new List<Group>(),
                SerializationName = groupingFileName
            }.DeserializeSelected();
            if (selectedForInitialRun == null)
                firstRun = true;
            else
            {
                if (selectedForInitialRun.Fields.Count == 0)
                    firstRun = true;
            }

            base.GetFilter(out filter, out filterSelected);

            if (firstRun)
            {
                if (_defaulGroupingFields != null && _defaulGroupingFields.Count > 0)
                {
                    // Without ParametersFileName nothing is changed or saved, even on a first run.
                    if (!string.IsNullOrWhiteSpace(ParametersFileName))
                    {
                        //Если есть фильтрация, то исключаем уровень из группировки
                        if (filterSelected.Fields.Contains("Level"))
                            filterSelected.Fields.Remove("Level");

                        //ессли находимся на странице со свойствами, то добавляем указанные в параметрах стандартные параметры для группировки
                        if (groupingFileName.Contains(ParametersFileName))
                        {
                            // Default fields are appended only if absent, so the existing order is
                            // kept. Example: fields [Type] with defaults [Mark, Type] become
                            // [Type, Mark].
                            foreach (var defaulGroupingField in _defaulGroupingFields)
                            {
                                if (!filterSelected.Fields.Contains(defaulGroupingField))
                                    filterSelected.Fields.Add(defaulGroupingField);
                            }
                        }
                        else
                        {
                            //если в других группах, то уровень в группирвку подняем поднимаем
                            if (!filterSelected.Fields.Contains("Level"))
                                filterSelected.Fields.Add("Level");
                            // Level, removed above, has just been appended again, so on other
                            // pages its net change is moving to the end: [Level, Type] becomes
                            // [Type, Level], and Common is added to the groups.
                            if (!filterSelected.Groups.Contains("Common"))
                                filterSelected.Groups.Add("Common");
                        }
                        filter.SerializeSelected(filterSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация стандартных колонок из входных параметров
        /// </summary>
        /// <remarks>В случае ошибки - инициализация из предыдущей реализации</remarks>
        public override void DefaultColumnsInitialization()
        {
            // ParametersFileName must be non-null here because it is passed to Contains; any page
            // other than the properties page gets the base initialization.
            if (string.IsNullOrEmpty(groupingFileName) ||
                (!string.IsNullOrEmpty(groupingFileName) && !groupingFileName.Contains(ParametersFileName)))
            {
                base.DefaultColumnsInitialization();
                return;
            }

            // On the properties page with no default columns, nothing is initialized.
            if (groupingFileName.Contains(ParametersFileName) && _defaultParameterColumns != null &&
                _defaultParameterColumns.Count > 0)
            {
                try
                {
                    // The columns are assigned first and then written as XML to
                    // selectedParametersFileName, so if the write throws, base initialization runs
                    // after the assignment has already happened.
                    FormDefaultParameters = _defaultParameterColumns;
                    AppDomainUtils.ApplicationData.SerializeXml(_defaultParameterColumns, selectedParametersFileName);
                }
                catch
                {
                    base.DefaultColumnsInitialization();
                }
            }
        }
    }
}
