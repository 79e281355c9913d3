/*
 * Asks the user whether to open the exclusion log once an opening operation has run, and if so
 * shows it with the parent form hidden meanwhile. Logger is disposed on both the Yes and the No
 * path. ShowLoggerFromReadHTML handles the case where no pairs were found. It either shows a plain
 * message box or offers the log, depending on whether the log has entries. The grid selection
 * handler turns the selected log rows back into elements and selects them in the view. The
 * WriteLine helpers add one formatted exclusion message per excluded element, together with that
 * element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Ac.Mui;

using QuadaVan.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;
using QuadaVan.Utilities.AppDomainUtils;
using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
	public static class CutOpeningLogUtility
	{
		public static void ShowLogger(Form parentForm, string notificationMessage, string loggerFormTitle = "")
		{
			// The dialog title is the parent form's caption when there is a parent; otherwise it
			// is loggerFormTitle.
			DialogResult dresult = MessageBox.Show(notificationMessage, parentForm != null ? parentForm.Text : loggerFormTitle, MessageBoxButtons.YesNo,
				MessageBoxIcon.Asterisk);

			if (dresult == DialogResult.Yes)
			{
				// With two arguments this resolves to the private overload below, because it needs
				// no default filled in; it does not call this method again.
				ShowLogger(parentForm, loggerFormTitle);
			}
			else
			{
				Logger.Dispose();
			}
		}

		private static void ShowLogger(Form parentForm, string loggerFormTitle = "")
		{
			if (parentForm != null)
			{
				// The parent form is hidden before the logger is shown and shown again after the
				// logger call returns and Logger is disposed.
				parentForm.Hide();
			}

			Logger.ShowLoggerWithElementSelection(parentForm != null ? parentForm.Text : loggerFormTitle, LoggerDataGrid_SelectionChanged);
			Logger.Dispose();

			if (parentForm != null)
			{
				parentForm.Show();
			}
		}

		/// <summary>
		/// Returns false only when pairsCount is 0, after telling the user why nothing happens; an
		/// exception inside is swallowed and the method returns true. Both branches offer the same
		/// log message when entries exist and differ only in the text shown when the log is empty.
		/// </summary>
		public static bool ShowLoggerFromReadHTML(Form parentForm, int pairsCount, bool notSupportedHostElements, string loggerFormTitle = "")
		{
			try
			{
				if (pairsCount == 0)
				{
					if (notSupportedHostElements == true)
					{
						if (Logger.HasEntries() == false)
						{
							MessageBox.Show(Localization.GetString("messageInterferenceCheckDataHasInvalidHostsPro"), ConfigAppDomain.GetComponentName(),
								MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							ShowLogger(parentForm, Localization.GetString("messageAllElementsExcludedReport"), loggerFormTitle);
						}
					}
					else
					{
						if (Logger.HasEntries() == false)
						{
							MessageBox.Show(Localization.GetString("messageNoApropriateElements"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK,
								MessageBoxIcon.Asterisk);
						}
						else
						{
							ShowLogger(parentForm, Localization.GetString("messageAllElementsExcludedReport"), loggerFormTitle);
						}
					}

					return false;
				}
			}
			catch
			{
			}

			return true;
		}

		/// <summary>
		/// Handler passed to the logger at its creation; it is a no-op unless the sender is a
		/// DataGridView that has the element-object column.
		/// </summary>
		public static void LoggerDataGrid_SelectionChanged(object sender, EventArgs e)
		{
			try
			{
				DataGridView grid = sender as DataGridView;
				if (grid != null)
				{
					if (grid.Columns.Contains(Logger.ColumnName_ElementObject))
					{
						var selectedRows = DgvUtils.GetSelectedRows(grid);
						if (selectedRows != null && selectedRows.Count > 0)
						{
							var selectedElements = new List<Element>();

							foreach (var row in selectedRows)
							{
								try
								{
									// Cells whose value is not an Element yield null and are
									// skipped, so only rows tied to an element are selected.
									Element elem = row.Cells[Logger.ColumnName_ElementObject].Value as Element;
									if (elem is Element)
									{
										var id = elem.Id;
										selectedElements.Add(elem);
									}
								}
								catch
								{
								}
							}

							if (selectedElements != null && selectedElements.Count > 0)
							{
								ViewUtils.ShowAndSelectElements(selectedElements);
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		//for log writing in result datagridview
		public static void WriteLineIfNeeded(ExcludeReason excludeReason, Element oElement)
		{
			try
			{
				if (excludeReason != ExcludeReason.NotExcluded)
				{
					try
					{
						// The message template receives the element id as {0} and the category
						// name as {1}; a null Category throws, and that line is skipped silently.
						Logger.WriteLine(string.Format(GlobalParametersOpenings.GetExcludeReasonMessage(excludeReason), oElement.Id, oElement.Category.Name), oElement);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		//for log writing in result datagridview
		public static void WriteLineIfNeededForNotSupportedElementByConfiguration(ExcludeReason excludeReason, Element oElement)
		{
			try
			{
				if (excludeReason != ExcludeReason.NotExcluded)
				{
					try
					{
						// This variant feeds three arguments, name, integer id and category name,
						// so its template must expect {0}, {1} and {2} in that order.
						Logger.WriteLine(string.Format(GlobalParametersOpenings.GetExcludeReasonMessage(excludeReason), oElement.Name, oElement.Id.IntegerValue, oElement.Category.Name), oElement);
					}
					catch
					{
					}
				}
			}
			catch
			{
				
			}
		}

	}
}
