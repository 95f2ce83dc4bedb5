/*
 * Holds a static game clock that splits play time into the saved total, the time that passed while
 * the player was away, and the time passed in this session. It also keeps a server start time that
 * is fetched once and shared with waiting callers. GameTimeRunner writes Time, TimeScale and
 * TimeSinceReturn every frame. CurrentGameTime is meaningful only after Calculate has set the
 * saved and offline parts and the session start. GetServerTime queues callbacks by id until the
 * StartGameServerTime setter delivers a value, and after that answers directly from that value
 * plus TimeSinceReturn.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen
{
    public static class GameTime
    {
        public enum LOG
        {
            CHAT
        }

        /// <summary>
        /// Start times keyed by LOG name; either timer method creates the dictionary on first use.
        /// </summary>
        private static Dictionary<string, float> RecordTimer{ get; set; }

        public static bool Calculated
        {
            get; 
            private set; 
        }

        public static float Time
        {
            get; 
            set;
        }

        public static float TimeSinceReturn
        {
            get; 
            set;
        }

        public static float TimeScale
        {
            get; 
            set;
        }

        public static float PreviousGameTime
        {
            get; 
            private set; 
        }

        public static float ElapsedOfflineGameTime
        {
            get;
            private set;
        }

        public static float TotalPausedGameTimeWithinSession
        {
            get; 
            set; 
        }

        public static float StartTime
        {
            get; 
            private set; 
        }

        public static bool IsStartGameServerTimeReady
        {
            // Compares string forms with DateTime.MinValue, so the value counts as ready once it
            // differs from the default; because this reads through the getter, a FakeServerTime
            // makes it ready at once.
            get { return ! DateTime.MinValue.ToString().Equals(StartGameServerTime.ToString()); }
        }

        private static DateTime _StartGameServerTime = DateTime.MinValue;

        public static Dictionary<string, Action<DateTime>> OnStartGameServerTimeSet = new Dictionary<string, Action<DateTime>>();

        public static DateTime StartGameServerTime
        {
            get
            {
                if (! string.IsNullOrEmpty(GameController.Instance.FakeServerTime))
                {
                    // A non-empty FakeServerTime overrides the stored value and must be an
                    // eight-digit year-month-day string, parsed with the current culture; any
                    // other format throws FormatException.
                    return DateTime.ParseExact(GameController.Instance.FakeServerTime, "yyyyMMdd", null);
                }
                return _StartGameServerTime;
            }
            set
            {
                GameController.Instance.Log("ServerTime: " + value);
                // Resets TimeSinceReturn so that StartGameServerTime plus TimeSinceReturn tracks
                // the current server time from here on.
                TimeSinceReturn = 0;
                _StartGameServerTime = value;
                if (value != DateTime.MinValue)
                {
                    foreach (var cb in OnStartGameServerTimeSet)
                        cb.Value(_StartGameServerTime);
                    // Each callback runs once and is then dropped with the old dictionary; setting
                    // MinValue stores it but runs nothing.
                    OnStartGameServerTimeSet = new Dictionary<string, Action<DateTime>>();
                }
            }
        }

        private static bool _IsAskingServerTime = false;
        private static Action<LoadingStatus, DateTime> _asktimecallback;

        public static void GetServerTime(string id, Action<DateTime> callBack, bool force = false)
        {
            if (IsStartGameServerTimeReady)
            {
                callBack(StartGameServerTime.AddSeconds(TimeSinceReturn));
            }
            else
            {
                if (! OnStartGameServerTimeSet.ContainsKey(id))
                {
                    OnStartGameServerTimeSet.Add(id, callBack);
                }
                else
                {
                    // A second request with the same id replaces the earlier callback, so only the
                    // latest one is called.
                    OnStartGameServerTimeSet[id] = callBack;
                }
                // Only one server request runs at a time unless force is set; later callers just
                // wait in the dictionary.
                if (_IsAskingServerTime && ! force)
                    return;
                else
                    _IsAskingServerTime = true;

                // The response handler is built once and reused. On failure it only clears the
                // in-flight flag, so queued callbacks wait for the next successful request.
                if (_asktimecallback == null)
                    _asktimecallback = (state, time) =>
                        {
                            GameController.Instance.Log("time return: " + state);
                            _IsAskingServerTime = false;
                            if (state == LoadingStatus.SUCCESS)
                            {
                                StartGameServerTime = time;
                            }
                        };
                DynamoDBService.GetServerTime(_asktimecallback);
            }
        }

        /// <summary>
        /// Start record optional log timer
        /// </summary>
        public static float StartRecordTimer(LOG log)
        {
            if (RecordTimer == null)
                RecordTimer = new Dictionary<string, float>();
            var key = log.ToString();
            // Restarting a running timer overwrites its start time.
            if (RecordTimer.ContainsKey(key))
                RecordTimer[key] = Time;
            else
                RecordTimer.Add(key, Time);
            return RecordTimer[key];
        }

        /// <summary>
        /// Record and return log timer duration
        /// </summary>
        public static float EndRecordTimer(LOG log)
        {
            if (RecordTimer == null)
                RecordTimer = new Dictionary<string, float>();
            var key = log.ToString();
            // The start entry is kept, so a later call measures from the same start; a timer that
            // was never started gives 0.
            if (RecordTimer.ContainsKey(key))
                return Time - RecordTimer[key];
            return 0;
        }

        public static float CurrentGameTime
        {
            get
            {
                // Example: PreviousGameTime 100, offline time 60, StartTime 5 and Time now 8 give
                // 100 + 60 + 3 = 163 seconds.
                return PreviousGameTime + ElapsedOfflineGameTime + (Time - StartTime);
            }
        }

        private static float GetElapsedOfflineGameTime(DateTime signOut, DateTime now)
        {
			// Wall-clock seconds away are scaled by the current TimeScale, so 60 seconds at
			// TimeScale 0.5 count as 30.
			return (float) (now - signOut).TotalSeconds * TimeScale;
        }

        public static void Calculate(float previousGameTime, DateTime signOut, DateTime now)
        {
            if (previousGameTime < 0)
                previousGameTime = 0;
            PreviousGameTime = previousGameTime;

            ElapsedOfflineGameTime = GetElapsedOfflineGameTime(signOut, now);
            if (ElapsedOfflineGameTime < 0)
                ElapsedOfflineGameTime = 0;

            // The first Calculate after start or Reset zeroes the paused total; each later call
            // adds this offline span to it.
            if (Calculated)
            {
                TotalPausedGameTimeWithinSession += ElapsedOfflineGameTime;
            }
            else
            {
                TotalPausedGameTimeWithinSession = 0;
            }

            // Marks the session start, so CurrentGameTime counts only time since this call on top
            // of the saved and offline parts.
            StartTime = Time;
            Calculated = true;
        }

        public static void Reset()
        {
            // Only clears the flag; the stored times stay until the next Calculate.
            Calculated = false;
        }
    }
}
