/*
 * Debug presets that rebuild the save data and reload the active scene. Each public method first
 * calls InitData, so presets never build on one another. It then edits the Stage and BonusStage
 * collections and hands off to RestartScene. Every preset except the plain reset also sets both
 * tutorial flags and saves before the reload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour
{
    public void DebugSaveInit()
    {
        SaveManager.Instance.InitData();
        RestartScene(isTutorial: false);
    }

    public void DebugSaveAllOpen()
    {
        SaveManager.Instance.InitData();
        var stages = SaveManager.Instance.Stage;
        var bonusStages = SaveManager.Instance.BonusStage;
        // Both loops run from 1 through the maximum inclusive, so index 0 is never touched.
        for (int i = 1; i <= Define.MAX_STAGE; ++i)
            stages[i].IsReleased = true;
        for (int i = 1; i <= Define.MAX_BONUS_STAGE; ++i)
            bonusStages[i].IsReleased = true;

        RestartScene(isTutorial: true);
    }

    public void DebugSaveAllClear()
    {
        SaveManager.Instance.InitData();
        var stages = SaveManager.Instance.Stage;
        var bonusStages = SaveManager.Instance.BonusStage;
        for (int i = 1; i <= Define.MAX_STAGE; ++i)
        {
            stages[i].IsReleased = true;
            stages[i].IsHint = true;
            stages[i].IsClear = true;
        }
        for (int i = 1; i <= Define.MAX_BONUS_STAGE; ++i)
        {
            bonusStages[i].IsReleased = true;
            bonusStages[i].IsClear = true;
        }

        RestartScene(isTutorial: true);
    }

    public void DebugSaveTutorialClear()
    {
        SaveManager.Instance.InitData();
        var stages = SaveManager.Instance.Stage;
        var bonusStages = SaveManager.Instance.BonusStage;
        // Stage 1 is only marked clear, not released. It keeps whatever IsReleased value InitData
        // gave it.
        stages[1].IsClear = true;
        stages[2].IsReleased = true;
        stages[2].IsClear = true;
        // Stages 3 through 20 open without being cleared, and only bonus stages 1 and 2 open.
        for (int i = 3; i <= 20; ++i)
            stages[i].IsReleased = true;
        for (int i = 1; i <= 2; ++i)
            bonusStages[i].IsReleased = true;
        RestartScene(isTutorial: true);
    }

    public void DebugSaveUnder75()
    {
        SaveManager.Instance.InitData();
        var stages = SaveManager.Instance.Stage;
        var bonusStages = SaveManager.Instance.BonusStage;
        for (int i = 1; i <= 75; ++i)
            stages[i].IsReleased = true;
        for (int i = 1; i <= Define.MAX_BONUS_STAGE; ++i)
            bonusStages[i].IsReleased = true;
        RestartScene(isTutorial: true);
    }

    /// <summary>
    /// Only the true path calls Save. With false, the scene reloads and this method writes nothing
    /// to storage.
    /// </summary>
    void RestartScene(bool isTutorial)
    {
        if (isTutorial) 
        {
            SaveManager.Instance.Config.IsTutorial1 = true;
            SaveManager.Instance.Config.IsTutorial2 = true;
            SaveManager.Instance.Save();
        }

        // Reloads the current scene by its name, so the scene's objects start again from the
        // edited SaveManager state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

}
