/*
 * A poll as the game's Polljoy service reports an answered one (IPolljoyService.PollDidResponded):
 * the SDK's poll, with its reward (VirtualAmount of VirtualCurrency).
 */
using System.Collections;

namespace EvdaFen.Services.Polljoy
{
    public class PJPoll : global::PJPoll
    {
        public PJPoll(IDictionary poll) : base(poll)
        {
        }

        /// <summary>The SDK's poll as answered: its reward (zeroed for an answer that earns none) and answer.</summary>
        public PJPoll(global::PJPoll poll) : base(poll.Data)
        {
            VirtualAmount = poll.VirtualAmount;
            Response = poll.Response;
        }
    }
}
