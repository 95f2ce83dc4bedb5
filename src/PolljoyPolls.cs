/*
 * Stands in for the Polljoy SDK's PolljoyPolls: the set of polls in one poll-server reply and
 * which one is showing. It sits in src/ with the SDK's other files because it holds src's Poll.
 */
using System.Collections;
using System.Collections.Generic;

public class PolljoyPolls
{
    public PolljoyPolls(IDictionary response)
    {
        Status = response["status"] == null ? string.Empty : response["status"].ToString();
        var polls = response["polls"] as IList;
        if (polls != null)
            foreach (var poll in polls) Polls.Add(new Poll((IDictionary)poll));
        Count = Polls.Count;
    }

    public string Status { get; private set; }
    public List<Poll> Polls = new List<Poll>();
    /// <summary>Kept apart from Polls: whoever inserts a poll also raises it.</summary>
    public int Count { get; set; }

    /// <summary>Index in Polls of the poll on screen.</summary>
    public int CurrentPoll { get; set; }

    public bool LandscapeRendered { get; set; }
    public bool PortraitRendered { get; set; }
}
