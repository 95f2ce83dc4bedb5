/*
 * Drives the sales graph and paging widgets through frames and simulated taps, then checks the
 * sprites, labels and button states they leave behind. Each test starts with PlayerLoop.Reset
 * because the player loop is shared state, and the PlayerLoop collection stops xUnit from running
 * these tests in parallel with others in that collection. Widgets are wired by hand with the Child
 * helper before their setup method runs.
 */
using UnityEngine;
using Xunit;

// First-commit widgets driven through the NGUI and DOTween stand-ins.
[Collection("PlayerLoop")]
public class WidgetTests
{
    /// <summary>
    /// Creates a named GameObject under parent and returns the T component added to it, so each
    /// widget field gets its own child object.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    [Fact]
    public void SalesGraphSizesBarsGreysOtherDaysAndCrownsTheBest()
    {
        PlayerLoop.Reset();
        var graph = new GameObject("Graph").AddComponent<SalesGraph>();
        graph.ImageVertialLine = Child<UISprite>(graph.transform, "Vertical");
        graph.ImageVertialLine.height = 230; // 200 left above the 30 reserved for the crown
        graph.SalesGraphBars = new SalesGraphBar[3];
        for (int i = 0; i < 3; i++)
        {
            var bar = Child<SalesGraphBar>(graph.transform, "Bar" + i);
            bar.LabelTag = Child<UILabel>(bar.transform, "Tag");
            bar.ImageBar = Child<UISprite>(bar.transform, "Bar");
            bar.ImageGrown = Child<UISprite>(bar.transform, "Crown");
            graph.SalesGraphBars[i] = bar;
        }

        // Heights scale so the largest value, 100, fills the 200 usable units: 50 becomes 100 and
        // 25 becomes 50. One frame is run before the checks.
        graph.GenerateGraph(new[] { "Mon", "TODAY", "Wed" }, new[] { 50, 100, 25 }, -1, 2, true);
        PlayerLoop.RunFrame(0.02f);

        var bars = graph.SalesGraphBars;
        Assert.Equal(new[] { 100, 200, 50 }, new[] { bars[0].ImageBar.height, bars[1].ImageBar.height, bars[2].ImageBar.height });
        Assert.Equal("TODAY", bars[1].LabelTag.text);
        Assert.Equal(new Color(0.4f, 0.4f, 0.4f), bars[0].ImageBar.color);
        Assert.Equal(Color.white, bars[1].ImageBar.color);
        // Only bar 1, which holds the highest value, shows an active crown.
        Assert.True(bars[1].ImageGrown.gameObject.activeSelf);
        Assert.Equal("crown_gold", bars[1].ImageGrown.spriteName);
        Assert.False(bars[0].ImageGrown.gameObject.activeSelf || bars[2].ImageGrown.gameObject.activeSelf);
    }

    [Fact]
    public void PageContainerButtonsPageThroughTheListOnTaps()
    {
        PlayerLoop.Reset();
        new GameObject("UI Root").AddComponent<UICamera>();
        var pages = new GameObject("Pages").AddComponent<PageContainer>();
        pages.ElementPerPage = 6;
        pages.Details = Child<UILabel>(pages.transform, "Details");
        pages.PreviousBtn = Child<UIButton>(pages.transform, "Previous");
        pages.NextBtn = Child<UIButton>(pages.transform, "Next");
        var items = new System.Collections.Generic.List<int>();
        // Fourteen items at six per page give ceil(14/6) = 3 pages, and the third page holds only
        // items 12 and 13.
        for (int i = 0; i < 14; i++) items.Add(i);
        System.Collections.IList shown = null;
        pages.Init(items, page => shown = (System.Collections.IList)page);
        PlayerLoop.RunFrame(0.02f); // Start hooks the buttons up

        Assert.Equal("1/3", pages.Details.text);
        Assert.False(pages.PreviousBtn.gameObject.activeSelf);
        // Two taps on Next move from page 1 to page 3.
        UICamera.Notify(pages.NextBtn.gameObject, "OnClick", null);
        UICamera.Notify(pages.NextBtn.gameObject, "OnClick", null);
        Assert.Equal(new object[] { 12, 13 }, shown);
        Assert.Equal("3/3", pages.Details.text);
        Assert.False(pages.NextBtn.gameObject.activeSelf); // hidden on the last page: a tap does nothing
        UICamera.Notify(pages.NextBtn.gameObject, "OnClick", null);
        Assert.Equal("3/3", pages.Details.text);

        pages.PreviousBtn.isEnabled = false; // a disabled button ignores taps
        UICamera.Notify(pages.PreviousBtn.gameObject, "OnClick", null);
        Assert.Equal("3/3", pages.Details.text);
        pages.PreviousBtn.isEnabled = true;
        UICamera.Notify(pages.PreviousBtn.gameObject, "OnClick", null);
        Assert.Equal("2/3", pages.Details.text);
        Assert.True(pages.NextBtn.gameObject.activeSelf);
    }

    [Fact]
    public void PageContainerWithAnEmptyListShowsOnePageAndNoNextButton()
    {
        PlayerLoop.Reset();
        var pages = new GameObject("Pages").AddComponent<PageContainer>();
        pages.Details = Child<UILabel>(pages.transform, "Details");
        pages.PreviousBtn = Child<UIButton>(pages.transform, "Previous");
        pages.NextBtn = Child<UIButton>(pages.transform, "Next");
        System.Collections.IList shown = null;
        // Init alone, with no frame run and no UICamera, already passes the page to the callback
        // and sets the label. The callback therefore runs synchronously.
        pages.Init(new System.Collections.Generic.List<int>(), page => shown = (System.Collections.IList)page);

        Assert.Empty(shown);
        // An empty list still counts as one page, so the label reads 1/1 and neither button is
        // shown.
        Assert.Equal("1/1", pages.Details.text);
        Assert.False(pages.NextBtn.gameObject.activeSelf);
        Assert.False(pages.PreviousBtn.gameObject.activeSelf);
    }
}
