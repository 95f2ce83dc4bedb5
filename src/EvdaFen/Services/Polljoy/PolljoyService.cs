/*
 * The game's Polljoy service over the Polljoy SDK (Polljoy.cs): the first request starts the SDK's
 * session with the poll server, a poll it gets ready is shown, and each answered poll is reported
 * (PollDidResponded) for the game to pay its reward.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen.Services.Polljoy
{
    public class PolljoyService : IPolljoyService, PolljoyDelegate
    {
        public event Action<PJPoll> PollDidResponded;

        private bool _sessionStarted;

        public void GetPoll(string appVersion, int level, int session, int timeSinceInstall, string userType, string tags, PolljoyDelegate pollDelegate)
        {
            if (!_sessionStarted)
            {
                global::Polljoy.startSession(EvdaFenApplicationDetails.CurrentDetails.AppCode);
                _sessionStarted = true;
            }
            global::Polljoy.getPoll(appVersion, level, session, timeSinceInstall, userType, tags, pollDelegate);
        }

        public void PJPollNotAvailable(PJResponseStatus status)
        {
        }

        public void PJPollIsReady(List<global::PJPoll> polls)
        {
            global::Polljoy.showPoll();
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
            if (poll != null && PollDidResponded != null)
                PollDidResponded(poll as PJPoll ?? new PJPoll(poll));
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
