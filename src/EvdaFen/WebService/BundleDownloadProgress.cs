/*
 * Tracks one bundle download that several threads may report into. Start resets the counts and
 * raises OnStart. Each FileCompleted raises Progress to completed over total, and the last file
 * calls Complete. Fail records a message and raises OnError. State and counters change under one
 * lock, and the events are raised after it is released.
 */
using System;

namespace EvdaFen.WebService
{
    /// <summary>
    /// Progress of one download of bundles (or of a launch step). OnStart, then OnComplete or
    /// OnError fire once as the state moves; Progress runs from 0 to 1.
    /// </summary>
    public class BundleDownloadProgress : IStateAndProgress
    {
        public enum ErrorTypes
        {
            None,
            DownloadFailed
        }

        public event Action<IStateAndProgress> OnStart;
        public event Action<IStateAndProgress> OnComplete;
        public event Action<IStateAndProgress> OnError;

        private readonly object _lock = new object();
        private string _errorMessage = string.Empty;

        public ProgressState State { get; private set; }
        public float Progress { get; private set; }
        public Enum ErrorType { get; private set; } = ErrorTypes.None;
        public int TotalBundleFiles { get; private set; }
        public int CompletedBundleFiles { get; private set; }

        public string GetErrorMessage()
        {
            return _errorMessage;
        }

        /// <summary>Starts over with this many files to fetch; none completes at once.</summary>
        public void Start(int totalBundleFiles)
        {
            lock (_lock)
            {
                TotalBundleFiles = totalBundleFiles;
                CompletedBundleFiles = 0;
                Progress = 0f;
                ErrorType = ErrorTypes.None;
                _errorMessage = string.Empty;
                State = ProgressState.Start;
            }
            Raise(OnStart);
            // With zero files no FileCompleted will follow, so Start completes at once and OnStart
            // is followed directly by OnComplete.
            if (totalBundleFiles == 0)
                Complete();
        }

        /// <summary>One file is in; the last one completes the download.</summary>
        public void FileCompleted()
        {
            bool done;
            lock (_lock)
            {
                // Calls before Start, or after Complete or Fail, are ignored, so a late file
                // cannot move Progress again.
                if (State != ProgressState.Start)
                    return;
                CompletedBundleFiles++;
                // Example: with 4 files, the third call gives 3 / 4 = 0.75.
                Progress = (float)CompletedBundleFiles / TotalBundleFiles;
                done = CompletedBundleFiles >= TotalBundleFiles;
            }
            // done is decided under the lock, and Complete, with its OnComplete, runs after the
            // lock is released.
            if (done)
                Complete();
        }

        public void Complete()
        {
            lock (_lock)
            {
                // Progress becomes 1 however many files were counted, so an early Complete reads
                // as finished.
                Progress = 1f;
                State = ProgressState.Complete;
            }
            Raise(OnComplete);
        }

        public void Fail(string message)
        {
            lock (_lock)
            {
                // A repeated Fail keeps the first message and does not raise OnError again, until
                // Start resets the state.
                if (State == ProgressState.Error)
                    return;
                ErrorType = ErrorTypes.DownloadFailed;
                _errorMessage = message;
                State = ProgressState.Error;
            }
            Raise(OnError);
        }

        private void Raise(Action<IStateAndProgress> handler)
        {
            if (handler != null)
                handler(this);
        }
    }
}
