using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DodgeTests
{
    [Fact]
    public void HeldKeysPutThePlayerOnTheGrid()
    {
        Engine.Reset();
        var player = new GameObject("player");
        player.AddComponent<Battlemovement>();
        Engine.Run(1 / 60f, "wa");
        Assert.Equal(new Vector3(-6.5f, -1.5f, 0), player.transform.position);
        Engine.Run(1 / 60f, "d");
        Assert.Equal(new Vector3(-4.5f, -2.5f, 0), player.transform.position);
        Engine.Run(1 / 60f);
        Assert.Equal(new Vector3(-5.5f, -2.5f, 0), player.transform.position);
    }
}
