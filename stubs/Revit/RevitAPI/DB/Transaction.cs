// Stand-in for the Revit API: transactions, transaction groups and sub-transactions. Starting one takes a
// snapshot of the document's state; rolling back restores it in place (held element objects see the old
// values again, elements made inside are gone).
using System;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
        Pending = 4,
        Error = 5,
        Proceed = 6
    }

    public partial class Transaction : IDisposable
    {
        private readonly Document document;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private Internal.Snapshot snapshot;

        public Transaction(Document document) { this.document = document ?? throw new Exceptions.ArgumentNullException(nameof(document)); }
        public Transaction(Document document, string name) : this(document) { this.name = name; }

        public string GetName() => name;
        public void SetName(string name) { this.name = name; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started || HasEnded();
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public bool IsValidObject => document.IsValidObject;

        public FailureHandlingOptions GetFailureHandlingOptions() => new FailureHandlingOptions();
        public void SetFailureHandlingOptions(FailureHandlingOptions options) { }

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.InvalidOperationException("A transaction needs a name to start.");
            if (status != TransactionStatus.Uninitialized) throw new Exceptions.InvalidOperationException("The transaction has already been started.");
            if (document.closed) throw new Exceptions.InvalidObjectException("The document is closed.");
            if (document.activeTransaction != null) throw new Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            snapshot = Internal.Snapshot.Take(document);
            document.activeTransaction = this;
            status = TransactionStatus.Started;
            return status;
        }

        public TransactionStatus Start(string name)
        {
            this.name = name;
            return Start();
        }

        public TransactionStatus Commit()
        {
            EnsureStarted();
            if (document.openSubTransactions.Count > 0) throw new Exceptions.InvalidOperationException("A sub-transaction is still open.");
            document.activeTransaction = null;
            snapshot = null;
            document.isModified = true;
            status = TransactionStatus.Committed;
            return status;
        }

        public TransactionStatus RollBack()
        {
            EnsureStarted();
            snapshot.Restore();
            document.openSubTransactions.Clear();
            document.activeTransaction = null;
            snapshot = null;
            status = TransactionStatus.RolledBack;
            return status;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }

        private void EnsureStarted()
        {
            if (status != TransactionStatus.Started || !ReferenceEquals(document.activeTransaction, this))
            {
                throw new Exceptions.InvalidOperationException("The transaction has not been started or has already ended.");
            }
        }
    }

    public partial class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private Internal.Snapshot snapshot;

        public TransactionGroup(Document document) { this.document = document ?? throw new Exceptions.ArgumentNullException(nameof(document)); }
        public TransactionGroup(Document document, string name) : this(document) { this.name = name; }

        public bool IsFailureHandlingForcedModal { get; set; }
        public string GetName() => name;
        public void SetName(string name) { this.name = name; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status != TransactionStatus.Uninitialized;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public bool IsValidObject => document.IsValidObject;

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.InvalidOperationException("A transaction group needs a name to start.");
            if (status != TransactionStatus.Uninitialized) throw new Exceptions.InvalidOperationException("The transaction group has already been started.");
            if (document.activeTransaction != null) throw new Exceptions.InvalidOperationException("A transaction group cannot start inside a transaction.");
            snapshot = Internal.Snapshot.Take(document);
            document.openGroups.Push(this);
            status = TransactionStatus.Started;
            return status;
        }

        public TransactionStatus Start(string name)
        {
            this.name = name;
            return Start();
        }

        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);

        public TransactionStatus RollBack()
        {
            EnsureInnermost();
            snapshot.Restore();
            return End(TransactionStatus.RolledBack);
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }

        private TransactionStatus End(TransactionStatus result)
        {
            EnsureInnermost();
            document.openGroups.Pop();
            snapshot = null;
            status = result;
            return status;
        }

        private void EnsureInnermost()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction group has not been started or has already ended.");
            if (document.activeTransaction != null) throw new Exceptions.InvalidOperationException("A transaction is still open inside the group.");
            if (!ReferenceEquals(document.openGroups.Peek(), this)) throw new Exceptions.InvalidOperationException("An inner transaction group is still open.");
        }
    }

    public partial class SubTransaction : IDisposable
    {
        private readonly Document document;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private Internal.Snapshot snapshot;

        public SubTransaction(Document document) { this.document = document; }

        public TransactionStatus GetStatus() => status;

        public TransactionStatus Start()
        {
            if (document.activeTransaction == null) throw new Exceptions.InvalidOperationException("A sub-transaction needs an open transaction.");
            snapshot = Internal.Snapshot.Take(document);
            document.openSubTransactions.Push(this);
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            document.openSubTransactions.Pop();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            snapshot.Restore();
            document.openSubTransactions.Pop();
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    public partial class FailureHandlingOptions
    {
        public FailureHandlingOptions SetClearAfterRollback(bool clear) => this;
        public FailureHandlingOptions SetForcedModalHandling(bool modal) => this;
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayed) => this;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) => this;
    }

    public partial interface IFailuresPreprocessor { }
}
