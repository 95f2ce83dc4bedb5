/*
 * State and progress of a bundle download, handed to the download callbacks.
 */
using System;

namespace EvdaFen.WebService
{
    public interface IStateAndProgress
    {
        ProgressState State { get; }
        float Progress { get; }
        Enum ErrorType { get; }
        string GetErrorMessage();
    }

    public enum ProgressState
    {
        Idle,
        Start,
        Complete,
        Error
    }
}
