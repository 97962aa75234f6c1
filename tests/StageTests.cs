/*
 * The shipped stages: each designed stage of src/Resources/stage.json is cleared by its answer in
 * src/Resources/clear.json, placed as the hint places it (ClearAsset.Load) and started as the start
 * button starts the ball.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(11)]
    [InlineData(36)]
    [InlineData(46)]
    [InlineData(56)]
    [InlineData(66)]
    public void AnswerClearsStage(int stage)
    {
        var game = GameRun.PlayStage(stage, save => save.Stage[stage].IsReleased = true);
        Assert.False(GameRun.Output.Contains("[error]"), GameRun.Output);

        game.ClearData.Load();
        game.StartBall();
        for (int i = 0; i < 30 * 20 && !SaveManager.Instance.Stage[stage].IsClear; i++)
        {
            Host.Frame();
        }

        Assert.True(SaveManager.Instance.Stage[stage].IsClear, GameRun.Output);
        Assert.True(game.ClearObject.gameObject.activeInHierarchy);
        Assert.False(GameRun.Output.Contains("[error]"), GameRun.Output);
    }
}
