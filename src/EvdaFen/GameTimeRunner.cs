/*
 * Feeds Unity's clock into the static GameTime. Time and time scale are copied at Start and on
 * every frame, and each frame's delta is added to TimeSinceReturn, which restarts from zero when
 * the application pauses.
 */
using UnityEngine;

namespace EvdaFen
{
    public class GameTimeRunner : MonoBehaviour
    {
        // so that we can see them in the inspector
        public float CurrentTime;
        public float CurrentTimeScale;
        public float CurrentTimeSinceReturn;

        private void Start()
        {
            GameTime.Time = Time.time;
            GameTime.TimeScale = Time.timeScale;
        }

        private void Update()
        {
            CurrentTime = GameTime.Time = Time.time;
            CurrentTimeScale = GameTime.TimeScale = Time.timeScale;
            CurrentTimeSinceReturn = GameTime.TimeSinceReturn += Time.deltaTime;
        }

        private void OnApplicationPause(bool isPause)
        {
            if (isPause)
                GameTime.TimeSinceReturn = 0;
        }
    }
}
