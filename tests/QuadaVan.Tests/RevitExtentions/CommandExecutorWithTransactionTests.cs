/*
 * Checks that CommandExecutorWithTransaction runs its callback with the document modifiable,
 * closes the transaction afterwards, keeps the callback's changes only when it returns Succeeded,
 * and rolls them back when it throws. The callback records what it saw in captured locals, which
 * the asserts read after Execute returns.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.CommandExecuteExtentions;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class CommandExecutorWithTransactionTests
    {
        [Theory]
        [InlineData(Result.Succeeded, true)]
        [InlineData(Result.Failed, false)]
        [InlineData(Result.Cancelled, false)]
        public void R17_TheCallbackRunsInATransactionCommittedOnlyOnSuccess(Result result, bool kept)
        {
            var document = new Document();
            var uiDocument = new UIDocument(document);
            Element added = null;
            bool inTransaction = false;

            new CommandExecutorWithTransaction(uiDoc =>
            {
                // Modifiability inside the callback shows that a transaction is open while it
                // runs.
                inTransaction = uiDoc.Document.IsModifiable;
                added = uiDoc.Document.Add(new Element());
                return result;
            }).Execute(uiDocument);

            Assert.True(inTransaction);
            // Whatever the result, no transaction is left open after Execute.
            Assert.False(document.IsModifiable);
            // Failed and Cancelled both drop the added element; only Succeeded keeps it.
            Assert.Equal(kept, document.GetElement(added.Id) != null);
        }

        [Fact]
        public void R17_AFailingCallbackRollsBack()
        {
            var document = new Document();
            new CommandExecutorWithTransaction(uiDoc =>
            {
                uiDoc.Document.Add(new Element());
                // The exception does not escape Execute, since the test goes on to its asserts.
                throw new System.InvalidOperationException();
            }).Execute(new UIDocument(document));

            Assert.False(document.IsModifiable);
            // An empty collector shows the element added before the throw was rolled back.
            Assert.Empty(new FilteredElementCollector(document));
        }
    }
}
