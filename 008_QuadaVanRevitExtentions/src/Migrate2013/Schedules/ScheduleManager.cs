using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// Schedules of the element browser.
    /// </summary>
    public static class ScheduleManager
    {
        /// <summary>
        /// The fields a schedule of the category can show (a multi-category schedule for an invalid id), read from a
        /// temporary schedule that is rolled back.
        /// </summary>
        public static IList<SchedulableField> GetCategorySchedulableFields(Document document, ElementId categoryId)
        {
            Transaction transaction = document.IsModifiable ? null : new Transaction(document, "Schedulable fields");
            SubTransaction subTransaction = transaction == null ? new SubTransaction(document) : null;
            transaction?.Start();
            subTransaction?.Start();
            try
            {
                ViewSchedule schedule = ViewSchedule.CreateSchedule(document, categoryId);
                return schedule.Definition.GetSchedulableFields();
            }
            finally
            {
                subTransaction?.RollBack();
                transaction?.RollBack();
            }
        }
    }
}
