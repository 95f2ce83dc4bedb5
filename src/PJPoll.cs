/*
 * Stands in for the Polljoy SDK's PJPoll: one poll as the poll server sends it (keys named like
 * the properties). It sits in src/ with the SDK's other files because its child polls are src's Poll.
 */
using System.Collections;
using System.Collections.Generic;

public class PJPoll
{
    private readonly IDictionary data;

    public PJPoll(IDictionary poll)
    {
        data = poll ?? new Hashtable();
        Response = Text("Response");
        VirtualAmount = PJUtility.getInt(data["VirtualAmount"]);

        var choices = data["Choices"] as IList;
        if (choices != null)
            foreach (var choice in choices) Choices.Add(choice == null ? string.Empty : choice.ToString());

        var images = data["ChoiceImageUrl"] as IDictionary;
        if (images != null)
            foreach (DictionaryEntry image in images) ChoiceImageUrl[image.Key.ToString()] = image.Value == null ? string.Empty : image.Value.ToString();

        var urls = data["ChoiceUrl"] as IList;
        if (urls != null)
            foreach (var url in urls)
            {
                var entry = url as IDictionary;
                ChoiceUrl.ChoicesUrls.Add(new ChoiceUrlsBO { Android = entry != null && entry["Android"] != null ? entry["Android"].ToString() : string.Empty });
            }

        var children = data["ChildPolls"] as IDictionary;
        if (children != null)
        {
            ChildPolls = new Dictionary<string, object>();
            foreach (DictionaryEntry child in children) ChildPolls[child.Key.ToString()] = new Poll((IDictionary)child.Value);
        }

        App = new PJApp(data["App"] as IDictionary);
    }

    private string Text(string key) { var v = data[key]; return v == null ? string.Empty : v.ToString(); }

    /// <summary>The poll as the server sent it.</summary>
    internal IDictionary Data { get { return data; } }

    public PJApp App { get; private set; }
    public string Type { get { return Text("Type"); } }
    public string PollToken { get { return Text("PollToken"); } }
    public string PollText { get { return Text("PollText"); } }
    public string PollImageUrl { get { return Text("PollImageUrl"); } }
    public string PollRewardImageUrl { get { return Text("PollRewardImageUrl"); } }
    public bool Mandatory { get { return Text("Mandatory").ToLower() == "true" || Text("Mandatory") == "1"; } }
    public string VirtualCurrency { get { return Text("VirtualCurrency"); } }
    public string VirtualRewardAnswer { get { return Text("VirtualRewardAnswer"); } }
    public string CustomMessage { get { return Text("CustomMessage"); } }
    public string CollectButtonText { get { return Text("CollectButtonText"); } }
    public string CollectMsgText { get { return Text("CollectMsgText"); } }
    public string SubmitButtonText { get { return Text("SubmitButtonText"); } }
    public string ThankyouButtonText { get { return Text("ThankyouButtonText"); } }
    public string ThankyoutMsgText { get { return Text("ThankyoutMsgText"); } }

    /// <summary>Zeroed by the SDK when the answer given is not the rewarded one.</summary>
    public int VirtualAmount { get; set; }

    /// <summary>The player's answer, once given.</summary>
    public string Response { get; set; }

    public List<string> Choices = new List<string>();
    public Dictionary<string, string> ChoiceImageUrl = new Dictionary<string, string>();
    public PJChoiceUrls ChoiceUrl = new PJChoiceUrls();

    /// <summary>Follow-up polls by answer, each a Poll; null when there are none.</summary>
    public Dictionary<string, object> ChildPolls;
}
