/*
 * Pairs a transaction with the delegate that takes its result, and wraps such a pair in an
 * asynchronous job named "Transaction response". The job's executor gets the pair back from its
 * TransactionItem field.
 */
using System;
using CodeWrights.JobManager;
using SELBERO.DTM.Communication;

namespace SELBERO.PF.CanOpen.Dtm.Communication
{
    /// <summary>
    /// A queued transaction with the delegate that gets its response.
    /// </summary>
    internal class TransactionItem
    {
        public TransactionItem(TransactionInfo info, Action<TransactionInfo> responsdelegate)
        {
            Info = info;
            ResponsDelegate = responsdelegate;
        }

        public TransactionInfo Info { get; private set; }

        public Action<TransactionInfo> ResponsDelegate { get; private set; }
    }

    internal class AsyncResponseJob : clsAsyncJob
    {
        public readonly TransactionItem TransactionItem;

        public AsyncResponseJob(delAsyncJobExecute jobexecutor, TransactionItem item)
            : base(0, "Transaction response", jobexecutor)
        {
            TransactionItem = item;
        }
    }
}
