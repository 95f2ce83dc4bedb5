/*
 * Stands in for the Polljoy SDK's PolljoyDelegate: what the SDK tells the game about a poll.
 * It sits in src/ with the SDK's other files because it is typed with PJPoll, which needs src's Poll.
 */
using System.Collections.Generic;

public interface PolljoyDelegate
{
    void PJPollNotAvailable(PJResponseStatus status);
    void PJPollIsReady(List<PJPoll> polls);
    void PJPollWillShow(PJPoll poll);
    void PJPollDidShow(PJPoll poll);
    void PJPollWillDismiss(PJPoll poll);
    void PJPollDidDismiss(PJPoll poll);
    void PJPollDidResponded(PJPoll poll);
    void PJPollDidSkipped(PJPoll poll);
    bool PJShowCustomBackground(bool isPortrait);
}
