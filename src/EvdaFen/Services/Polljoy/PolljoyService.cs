/*
 * Stand-in for the poll server behind IPolljoyService: no server is reached, so every request
 * answers that no poll was found, and no poll is ever shown or answered.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen.Services.Polljoy
{
    public class PolljoyService : IPolljoyService, PolljoyDelegate
    {
        public event Action<PJPoll> PollDidResponded;

        public void GetPoll(string appVersion, int level, int session, int timeSinceInstall, string userType, string tags, PolljoyDelegate pollDelegate)
        {
            if (pollDelegate != null)
                pollDelegate.PJPollNotAvailable(PJResponseStatus.PJNoPollFound);
        }

        public void PJPollNotAvailable(PJResponseStatus status)
        {
        }

        public void PJPollIsReady(List<global::PJPoll> polls)
        {
        }

        public void PJPollWillShow(global::PJPoll poll)
        {
        }

        public void PJPollDidShow(global::PJPoll poll)
        {
        }

        public void PJPollWillDismiss(global::PJPoll poll)
        {
        }

        public void PJPollDidDismiss(global::PJPoll poll)
        {
        }

        public void PJPollDidResponded(global::PJPoll poll)
        {
            var answered = poll as PJPoll;
            if (answered != null && PollDidResponded != null)
                PollDidResponded(answered);
        }

        public void PJPollDidSkipped(global::PJPoll poll)
        {
        }

        public bool PJShowCustomBackground(bool isPortrait)
        {
            return false;
        }
    }
}
