using UnityEngine;
using Xunit;

// The player loop, the data folder and the game's static connections are shared: the tests run in this
// process share one collection, PlayerLoop, and run one at a time.
// Game components from the first commit running under the engine stand-in's player loop.
[Collection("PlayerLoop")]
public class EngineTests
{
    [Fact]
    public void FollowersTrackTheirTargetEachFrameWhileEnabled()
    {
        PlayerLoop.Reset();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(1f, 2f, 3f);
        target.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

        var location = new GameObject("Location").AddComponent<LocationFollow>();
        location.Target = target.transform;
        location.RotationOffset = new Vector3(0f, 90f, 0f);
        var always = new GameObject("Always").AddComponent<AlwaysFollow>();
        always.target = target.transform;

        PlayerLoop.RunFrame(0.02f);
        Assert.Equal(new Vector3(1f, 2f, 3f), location.transform.position);
        Assert.True(location.transform.forward == Vector3.back); // 90 + 90 degrees about y
        Assert.Equal(Vector3.zero, always.transform.position); // no child yet: stays put

        new GameObject("Child").transform.SetParent(always.transform);
        location.enabled = false;
        target.transform.position = new Vector3(4f, 5f, 6f);
        PlayerLoop.RunFrame(0.02f);
        Assert.Equal(new Vector3(4f, 5f, 6f), always.transform.position);
        Assert.Equal(new Vector3(1f, 2f, 3f), location.transform.position);
    }
}
