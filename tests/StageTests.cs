/*
 * The shipped stages: each designed stage of src/Resources/stage.json is cleared by its answer in
 * src/Resources/clear.json, placed as the hint places it (ClearAsset.Load) and started as the start
 * button starts the ball.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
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
        GameRun.Start();
        GameRun.Record(stage, save =>
        {
            save.Config.IsTutorial1 = true;
            save.Config.IsTutorial2 = true;
            for (int i = 0; i < save.Config.IsGimmickTutorial.Length; i++)
            {
                save.Config.IsGimmickTutorial[i] = true;
            }
            save.Stage[stage].IsReleased = true;
        });
        SceneManager.LoadScene("Game");
        Host.Wait(3f);
        var game = GameManager.Instance;
        Assert.Equal(stage, game.StageNo);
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
