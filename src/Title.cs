/*
 * Title screen: on start it plays the background music and fades in if it arrived faded out; its
 * two buttons fade out and load the stage-select scene or the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour {
    void Start () {
        SoundManager.Instance.PlayBgm (0.5f);
        if (FadeManager.Instance.GetFade() == FadeManager.Fade.FadeOut) {
            FadeManager.Instance.BlackIn( 0.5f, () => { } );
        }
    }

    public void OnButtonSelectStage_Click()
    {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        SoundManager.Instance.StopBgm (1.5f);
        SoundManager.Instance.PlaySe(SoundManager.Se.Start);
        FadeManager.Instance.BlackOut(1.5f, () => SceneManager.LoadScene("StageSelect"));
    }

    public void OnButtonStart_Click()
    {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        // Continues from the stage last chosen on the stage-select screen, which OnTouchStage
        // stores as a 1-based stage number.
        GameManager.NextStageNo = SaveManager.Instance.Config.RecordSelectStageIndex;
        SoundManager.Instance.StopBgm (1.5f);
        SoundManager.Instance.PlaySe(SoundManager.Se.Start);
        FadeManager.Instance.BlackOut(1.5f, () => SceneManager.LoadScene("Game"));
    }
}
