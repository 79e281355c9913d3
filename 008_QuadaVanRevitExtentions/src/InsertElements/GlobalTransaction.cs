/*
 * Holds one shared Revit Transaction in static state so separate code paths can start, commit,
 * restart and roll back the same transaction. The caller assigns Transaction, and optionally
 * FailOpt, before StartTransaction, and each operation reapplies FailOpt. Every operation is
 * skipped when no transaction is assigned, and errors are swallowed, so the caller never learns
 * that a start or commit failed.
 */
using Autodesk.Revit.DB;
using QuadaVan.Repository;
using QuadaVan.CollectionExtensions;

namespace QuadaVan.Revit.Extentions.InsertElements
{
    /// <summary>
    /// Static class to handle transaction
    /// </summary>
    public static class GlobalTransaction
    {
        /// <summary>
        /// When true, the three commit methods do nothing and the transaction stays open across
        /// them; StartTransaction and RollBackTransaction ignore this flag.
        /// </summary>
        public static bool OPTIMIZATION_DISABLE_COMMIT = false;
        private static Transaction _transaction;

        /// <summary>
        /// Reapplied through SetFailureHandling after each start, commit or rollback; null leaves
        /// the transaction's options as they are.
        /// </summary>
        private static FailureHandlingOptions failOpt;

        public static FailureHandlingOptions FailOpt
        {
            get { return failOpt; }
            set { failOpt = value; }
        }

        public static Transaction Transaction
        {
            get
            {
                return _transaction;
            }
            set
            {
                _transaction = value;
            }
        }
        /// <summary>
        /// Start a transaction
        /// </summary>
        public static void StartTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    _transaction.Start();
                    SetFailureHandling();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Commit transaction and start new
        /// </summary>
        public static void CommitTransaction()
        {
            // Commits and immediately restarts the same object, so work after this call still runs
            // inside a transaction.
            if (!OPTIMIZATION_DISABLE_COMMIT && _transaction != null)
            {
                try
                {
                    _transaction.Commit();
                    SetFailureHandling();
                    _transaction.Start();
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Commit transaction without start new
        /// </summary>
        public static void CommitOnlyTransaction()
        {
            if (!OPTIMIZATION_DISABLE_COMMIT && _transaction != null)
            {
                try
                {
                    _transaction.Commit();
                    SetFailureHandling();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Commit transaction WallPlus and start new
        /// </summary>
        public static void CommitTransactionWallPlus()
        {
            if (!OPTIMIZATION_DISABLE_COMMIT && _transaction != null)
            {
                try
                {
                    // The status check avoids committing a transaction that is not in the Started
                    // state, and the inner catch lets a failed commit fall through to Start.
                    try
                    {
                        if (_transaction.GetStatus() == TransactionStatus.Started)
                        {
                            _transaction.Commit();
                        }

                    }
                    catch
                    {

                    }

                    // Here the options are set after Start, whereas CommitTransaction sets them
                    // before restarting.
                    _transaction.Start();
                    SetFailureHandling();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Set failure handling
        /// </summary>
        private static void SetFailureHandling()
        {
            // Does not check _transaction for null; each caller here reaches it only inside its
            // own null check.
            if (failOpt != null)
                _transaction.SetFailureHandlingOptions(failOpt);
        }

        /// <summary>
        /// Rollback transaction
        /// </summary>
        public static void RollBackTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    _transaction.RollBack();
                    SetFailureHandling();
                }
                catch
                {

                }
            }
        }

    }
}
