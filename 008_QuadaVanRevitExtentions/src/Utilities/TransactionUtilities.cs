using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Starts, commits and rolls back named transactions.
    /// </summary>
    public static class TransactionUtilities
    {
        public static Transaction Start(Document document, string name)
        {
            var transaction = new Transaction(document, name);
            transaction.Start();
            return transaction;
        }

        /// <summary>
        /// Commits the transaction if it is running.
        /// </summary>
        public static void Commit(Transaction transaction)
        {
            if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                transaction.Commit();
        }

        /// <summary>
        /// Rolls the transaction back if it is running.
        /// </summary>
        public static void RollBack(Transaction transaction)
        {
            if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                transaction.RollBack();
        }
    }
}
