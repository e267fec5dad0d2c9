using UnityEngine;
using Xunit;

// The engine stand-in's world is static, so the tests run one at a time, each from a reset world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void BowShowsOnZAndHidesAfterVisibleDuration()
    {
        GameObject bowObject = new GameObject("Bow");
        Renderer renderer = bowObject.AddComponent<Renderer>();
        bowObject.AddComponent<Bow>().visibleDuration = 1f;
        EngineLoop.Step();
        Assert.False(renderer.enabled);

        EngineLoop.Press(KeyCode.Z);
        EngineLoop.Step();
        Assert.True(renderer.enabled);
        EngineLoop.Run(0.9f);
        Assert.True(renderer.enabled);
        EngineLoop.Run(0.2f);
        Assert.False(renderer.enabled);
    }
}
