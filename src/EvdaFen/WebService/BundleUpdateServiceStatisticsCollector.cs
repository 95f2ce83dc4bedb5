using System;
using System.Collections.Generic;

namespace EvdaFen.WebService
{
    /// <summary>
    /// Turns the stages of the bundle update into statistics events; whoever listens to LogEvent
    /// sends them on.
    /// </summary>
    public class BundleUpdateServiceStatisticsCollector
    {
        public enum LaunchStage
        {
            InitialBundle,
            EnterGame
        }

        public enum ProgressState
        {
            Start,
            Complete
        }

        public event Action<string, object> LogEvent;

        public void LogLaunchingStage(LaunchStage stage, ProgressState state)
        {
            var handler = LogEvent;
            if (handler != null)
            {
                handler("BundleLaunchingStage", new Dictionary<string, object>
                {
                    { "Stage", stage.ToString() },
                    { "State", state.ToString() }
                });
            }
        }
    }
}
