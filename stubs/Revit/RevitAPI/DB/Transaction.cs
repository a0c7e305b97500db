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

        private FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();

        public FailureHandlingOptions GetFailureHandlingOptions() => failureHandlingOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) { failureHandlingOptions = options ?? new FailureHandlingOptions(); }

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.InvalidOperationException("A transaction needs a name to start.");
            if (status == TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has already been started.");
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
            // The stand-in has no geometry engine, so no failure is ever posted; the preprocessor still sees
            // the (empty) failure list at commit and may ask for a roll back.
            if (failureHandlingOptions.Preprocessor?.PreprocessFailures(new FailuresAccessor()) == FailureProcessingResult.ProceedWithRollBack)
                return RollBack();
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
        /// <summary>
        /// In Revit, Assimilate merges the group's transactions into one undo entry; this stub
        /// keeps no undo history and ends the group exactly as Commit does.
        /// </summary>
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
            // No check is made here that this sub-transaction was started or is the innermost one,
            // unlike Revit, which throws for a sub-transaction that has not been started; a stray
            // Commit here pops whichever sub-transaction is on top.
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
        /// <summary>
        /// These three setters ignore their argument and store nothing in this stub, unlike Revit,
        /// which keeps each option so its getter returns it and the transaction applies it; only
        /// the preprocessor set below has any effect here.
        /// </summary>
        public FailureHandlingOptions SetClearAfterRollback(bool clear) => this;
        public FailureHandlingOptions SetForcedModalHandling(bool modal) => this;
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayed) => this;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        internal IFailuresPreprocessor Preprocessor { get; private set; }
    }

    public partial interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public enum FailureProcessingResult
    {
        Continue = 0,
        ProceedWithRollBack = 1,
        ProceedWithCommit = 2,
        WaitForUserInput = 3
    }

    public enum FailureSeverity
    {
        None = 0,
        Warning = 1,
        Error = 2,
        DocumentCorruption = 3
    }

    /// <summary>One failure posted in a transaction.</summary>
    public partial class FailureMessageAccessor
    {
        private readonly string description;
        private readonly FailureSeverity severity;

        internal FailureMessageAccessor(string description, FailureSeverity severity)
        {
            this.description = description;
            this.severity = severity;
        }

        public string GetDescriptionText() => description;
        public FailureSeverity GetSeverity() => severity;
    }

    /// <summary>The failures of a committing transaction, as the preprocessor sees them.</summary>
    public partial class FailuresAccessor
    {
        private readonly System.Collections.Generic.List<FailureMessageAccessor> messages = new System.Collections.Generic.List<FailureMessageAccessor>();

        public System.Collections.Generic.IList<FailureMessageAccessor> GetFailureMessages() => messages.ToArray();
        public void DeleteWarning(FailureMessageAccessor message) { messages.Remove(message); }
        public void ResolveFailure(FailureMessageAccessor message) { messages.Remove(message); }
    }
}
