/*
 * Creates shared parameters in a Revit document from a set of definitions and tells the user which
 * ones were created and which already existed. CreateSharedParametersFromColumns hands the
 * definitions to SharedParameters.CreateSharedParametersNew. It then reads the results from
 * SharedParameters' static members and picks one of the two ShowMessageAboutParameters overloads
 * to report them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Utilities;
using Ac.Mui;
using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader.DataReaderForRooms
{
    public class DataReaderSharedParametersManager
    {
        /// <summary>
        /// Builds a single information box from two preformatted strings. An empty string is
        /// replaced with " - " and a newline, so each localized format still shows a placeholder.
        /// </summary>
        public static void ShowMessageAboutParameters(string created, string existing)
        {
            string textCreated = created;
            string textExisting = existing;

            string _message = String.Empty;
            if (String.IsNullOrEmpty(textExisting))
                textExisting += " - \n";

            _message += String.Format(Localization.GetString("messageSharedParametersExist"), textExisting);
            _message += "\n";

            if (String.IsNullOrEmpty(textCreated))
                textCreated += " - \n";

            _message += String.Format(Localization.GetString("messageSharedParametersCreatedNew"), textCreated);
            if (!String.IsNullOrEmpty(_message))
                MessageBox.Show(_message, Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Writes one logger line per name: Init comes before the writes, and Show and then Dispose
        /// come after. A null or empty list is simply skipped.
        /// </summary>
        private static void ShowMessageAboutParameters(List<string> createdParametersNameList, List<string> existingParametersNameList)
        {
            Logger.Init(false, false, false);

            if (createdParametersNameList != null && createdParametersNameList.Count > 0)
            {
                foreach (var parameterName in createdParametersNameList)
                {
                    Logger.WriteLine(String.Format(Localization.GetString("messageCreatedSharedParameter"), parameterName));
                }
            }
            if (existingParametersNameList != null && existingParametersNameList.Count > 0)
            {
                foreach (var parameterName in existingParametersNameList)
                {
                    Logger.WriteLine(String.Format(Localization.GetString("messageCreatedSharedParameter"), parameterName));
                }
            }
            Logger.Show(true);
            Logger.Dispose();
        }

        #region создание общих параметров

        /// <summary>
        /// Создание общих параметров
        /// </summary>
        public static void CreateSharedParametersFromColumns(Document document, BuiltInCategory category, string ParameterFile, string ParameterGroupName, Dictionary<string, SharedParameters.Definition> forCreationParamDefs, bool showMessages = true)
        {
            // Any exception during creation is caught here. With showMessages false, failures pass
            // silently.
            try
            {
                if (forCreationParamDefs != null && forCreationParamDefs.Count > 0)
                {
                    Categories _categories = document.Settings.Categories;

                    CategorySet categorySet = new CategorySet();

                    categorySet.Insert(_categories.get_Item(category));


                    // The created and existing lists are read from SharedParameters right after
                    // this call, not from its return value.
                    SharedParameters.CreateSharedParametersNew(document, ParameterFile, ParameterGroupName, forCreationParamDefs, false, true);
                    string created = SharedParameters.CreatedParameters;
                    string existing = SharedParameters.ExistingParameters;
                    if (showMessages)
                    {
                        // More than ten definitions goes to the scrollable logger list by name.
                        // For example, 11 definitions use the logger and 10 use the message box.
                        if (forCreationParamDefs.Count > 10)
                            ShowMessageAboutParameters(SharedParameters.CreatedParametersNameList, SharedParameters.ExistingParametersNamesList);
                        else
                            ShowMessageAboutParameters(created, existing);
                    }
                }
                else
                {
                    // A null or empty dictionary creates nothing and only reports that there is
                    // nothing to create.
                    if (showMessages)
                        MessageBox.Show(Localization.GetString("messageNoParametersForCreation"), Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception exc)
            {
                if (showMessages)
                    MessageBox.Show(exc.ToString(), ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
