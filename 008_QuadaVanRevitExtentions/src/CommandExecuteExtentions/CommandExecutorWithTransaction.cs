/*
 * Runs a caller-supplied command inside a single Revit transaction named after the component
 * display name. Execute starts the transaction, passes the UI document to the callback, and
 * commits only when the callback returns Succeeded. Any other result, or an exception from the
 * callback, rolls it back. Exceptions from starting, running or ending the transaction are all
 * swallowed, so the caller never sees a failure.
 */
using System;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.CommandExecuteExtentions
{
    public class CommandExecutorWithTransaction
    {
        UIDocument _uiDoc;

        Func<UIDocument, Result> _callback;


        public CommandExecutorWithTransaction(Func<UIDocument, Result> callback)
        {
            _callback = callback;

        }

        public void Execute(UIDocument uiDoc)
        {
            try
            {
                var tran = TransactionUtilities.Start(uiDoc.Document, AppDomainUtils.ConfigAppDomain.GetComponentDisplayName());

                // Starts as Cancelled so that a throwing callback leaves a non-success result, and
                // the finally block then rolls back.
                Result result = Result.Cancelled;

                try
                {
                    result = _callback(uiDoc);
                }
                finally
                {
                    // A failing commit or rollback is ignored here, and the callback's own
                    // exception is absorbed by the outer catch.
                    try
                    {
                        if (result == Result.Succeeded)
                        {
                            TransactionUtilities.Commit(tran);
                        }
                        else
                        {
                            TransactionUtilities.RollBack(tran);
                        }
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
