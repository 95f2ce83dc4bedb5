using UnityEngine;
using Xunit;

// First-commit widgets driven through the NGUI and DOTween stand-ins.
[Collection("PlayerLoop")]
public class WidgetTests
{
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
        graph.ImageVertialLine.width = 230; // 200 left above the 30 reserved for the crown
        graph.SalesGraphBars = new SalesGraphBar[3];
        for (int i = 0; i < 3; i++)
        {
            var bar = Child<SalesGraphBar>(graph.transform, "Bar" + i);
            bar.LabelTag = Child<UILabel>(bar.transform, "Tag");
            bar.ImageBar = Child<UISprite>(bar.transform, "Bar");
            bar.ImageGrown = Child<UISprite>(bar.transform, "Crown");
            graph.SalesGraphBars[i] = bar;
        }

        graph.GenerateGraph(new[] { "Mon", "TODAY", "Wed" }, new[] { 50, 100, 25 }, -1, 2, true);
        PlayerLoop.RunFrame(0.02f);

        var bars = graph.SalesGraphBars;
        Assert.Equal(new[] { 100, 200, 50 }, new[] { bars[0].ImageBar.height, bars[1].ImageBar.height, bars[2].ImageBar.height });
        Assert.Equal("TODAY", bars[1].LabelTag.text);
        Assert.Equal(new Color(0.4f, 0.4f, 0.4f), bars[0].ImageBar.color);
        Assert.Equal(Color.white, bars[1].ImageBar.color);
        Assert.True(bars[1].ImageGrown.gameObject.activeSelf);
        Assert.Equal("crown_gold", bars[1].ImageGrown.spriteName);
        Assert.False(bars[0].ImageGrown.gameObject.activeSelf || bars[2].ImageGrown.gameObject.activeSelf);
    }
}
