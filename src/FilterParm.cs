/*
 * The filter chosen on one screen (dress-up, order, decorate): the name search, the selected
 * colour, feature, brand, category, tattoo and time entries, and the owned/used/quest switches.
 * A new filter selects nothing and shows everything.
 */
using System.Collections.Generic;

public class FilterParm
{
    public enum FilterTypeEnum
    {
        DRESS_UP,
        ORDER,
        DECO
    }

    public FilterParm(FilterTypeEnum filterType)
    {
        FilterType = filterType;
    }

    public FilterTypeEnum FilterType { get; private set; }

    public bool IsFilteringName;
    public string FilteringName = string.Empty;

    public Dictionary<int, string> colorIdDict = new Dictionary<int, string>();
    public Dictionary<int, string> featureIdDict = new Dictionary<int, string>();
    public Dictionary<string, int> timeDict = new Dictionary<string, int>();
    public List<int> brandIdList = new List<int>();
    public List<int> categoryIdList = new List<int>();
    public List<string> tattooList = new List<string>();

    public bool showOwned = true;
    public bool showNotOwn = true;
    public bool showUsed = true;
    public bool showNotUsed = true;
    public bool showQuestItem = true;
}
