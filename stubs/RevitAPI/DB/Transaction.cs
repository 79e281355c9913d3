// Stand-in for Autodesk.Revit.DB.Transaction and SubTransaction (Revit cannot be had here): they mark the
// document's undo log; RollBack undoes every change made since Start.
using System;

namespace Autodesk.Revit.DB
{
    public partial class Transaction : IDisposable
    {
        private readonly Document document;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private int mark;

        public Transaction(Document document)
        {
            this.document = document;
        }

        public Transaction(Document document, string name) : this(document)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// Start checks neither the status nor other open transactions here; Revit throws when the
        /// transaction has already started or another transaction is open.
        /// </summary>
        public TransactionStatus Start()
        {
            mark = document.undoLog.Count;
            document.openTransactions.Push(mark);
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Start(string name)
        {
            Name = name;
            return Start();
        }

        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }
            document.openTransactions.Pop();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }
            document.RollBackTo(mark);
            document.openTransactions.Pop();
            return status = TransactionStatus.RolledBack;
        }

        public TransactionStatus GetStatus() => status;

        private FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();

        public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureHandlingOptions = options;

        public bool HasStarted() => status == TransactionStatus.Started;

        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
            {
                RollBack();
            }
        }
    }

    public partial class SubTransaction : IDisposable
    {
        private readonly Transaction transaction;

        public SubTransaction(Document document)
        {
            transaction = new Transaction(document);
        }

        /// <summary>
        /// No open transaction is required here, unlike Revit, which throws when a sub-transaction
        /// starts outside a transaction.
        /// </summary>
        public TransactionStatus Start() => transaction.Start();

        public TransactionStatus Commit() => transaction.Commit();

        public TransactionStatus RollBack() => transaction.RollBack();

        public TransactionStatus GetStatus() => transaction.GetStatus();

        public bool HasStarted() => transaction.HasStarted();

        public void Dispose() => transaction.Dispose();
    }

    /// <summary>How the failures a transaction meets are handled when it ends (the stand-in's model raises no failures).</summary>
    public partial class FailureHandlingOptions
    {
    }
}
