using System;

namespace SellaZo.Services
{
    /// <summary>
    /// What to do as a download started by OmgBundleUpdateService ends: OnComplete for each
    /// bundle file that arrives, OnError when one fails. RetryCount counts the tries after a
    /// failed extraction; ExcutedCallback marks that the final callback of a batch has run.
    /// </summary>
    public class NewBundleProgress
    {
        public Action OnComplete;
        public Action OnError;
        public Action<float> OnProgressChanged;
        public int RetryCount;
        public bool ExcutedCallback;
    }
}
