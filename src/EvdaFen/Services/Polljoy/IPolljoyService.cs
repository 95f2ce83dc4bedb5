/*
 * The game's Polljoy service: asks the poll server for a poll for the player (app version, level,
 * session, time since install, paying or not, tags), telling the given delegate what comes of it,
 * and reports each poll the player answered (PollDidResponded), whose reward the game pays.
 */
using System;

namespace EvdaFen.Services.Polljoy
{
    public interface IPolljoyService
    {
        event Action<PJPoll> PollDidResponded;

        void GetPoll(string appVersion, int level, int session, int timeSinceInstall, string userType, string tags, PolljoyDelegate pollDelegate);
    }
}
