using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTableTests
{
    [Fact]
    public void ShippedTableAnswersLevelsAndFallsBack()
    {
        GameScene.Start();
        // Thresholds 0, 100, 300...: exp 150 is level 1, rope 21.
        Assert.Equal(1, PlayerLevelController.GetCurrentLevelFromExp(150));
        Assert.Equal(21f, PlayerLevelController.GetLevelData(1).ropeLen);
        Assert.Equal(25f, PlayerLevelController.GetLevelData(99).ropeLen);
    }
}
