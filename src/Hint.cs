/*
 * Manages the hint overlay, which shows an answer image the player unlocks by watching a rewarded
 * video. The image is captured from the main camera when OnStart runs. OnHint opens the overlay
 * and starts the video. The video's close callback, OnComplete, either shows the captured image in
 * Step3 and records the hint in the save data, or closes the overlay. The GameManager's IsGUI flag
 * is set while the overlay is open and cleared by OnClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static TutorialCommand;


public class Hint : MonoBehaviour
{
        /// <image>回答を表示する板</image>
        public Image Image;

        /// <image>回答画像</image>
        [HideInInspector]
        public Texture2D AnswerTex;

        public Canvas Hud;
        public RectTransform StageNumber;
        public RectTransform Footer;

        public GameObject Step1;
        public GameObject Step2;
        public GameObject Step3;

        public GameObject Bg;
        public GameObject Failed;

        RenderTexture _RenderTex;
        bool _IsLoadVideo;
        bool _IsFailedVideo;


        ///<summary>回答を表示</summary>
        void ExecViewHint()
        {
                int height = AnswerTex.height;
                var img = Sprite.Create(AnswerTex, new Rect(0f, 0f, AnswerTex.width, height), new Vector2(0.5f, 0.5f));
                Image.sprite = img;
                RectTransform rect = Image.rectTransform;
                // AnswerTex is Screen.width pixels wide, so this scale keeps the aspect ratio; for
                // a 540-wide rect on a 1080-wide screen, a 1600-pixel-tall capture is shown 800
                // tall.
                float scale = rect.rect.width / Screen.width;
                rect.sizeDelta = new Vector2(rect.rect.width, height * scale);

                Step3.SetActive(true);
        }

        public void OnStart()
        {
                StartCoroutine(StartAnswerScreenShot());
        }

        void OnEnable()
        {
                IronSourceManager.HideBanner();
        }

        public void OnHint()
        {
                // Ignored while the IsGUI flag is already set.
                if (Singleton<GameManager>.Instance.IsGUI) {
                        return;
                }

                Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
                EnableChild(true);
                Singleton<GameManager>.Instance.IsGUI = true;
                // The background is shown only when the Failed object is inactive.
                Bg.SetActive(!Failed.activeSelf);

                OnWatch();
        }

        public void OnClose()
        {
                Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Cancel);
                EnableChild(false);
                this.Step1.SetActive(false);
                this.Step2.SetActive(false);
                this.Step3.SetActive(false);
                Singleton<GameManager>.Instance.IsGUI = false;
        }



        public void OnWatch()
        {
		Singleton<SoundManager>.Instance.PauseBgm ();

                Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
                // The callback is registered before the video is shown, so the close is reported
                // to OnComplete.
                IronSourceManager.SetEventOnRewardedVideoClosed(OnComplete);
                IronSourceManager.ShowRewardedVideo();
        }

        /// <summary>回答画像を作成</summary>
        public IEnumerator StartAnswerScreenShot()
        {
                Camera mainCamera = Camera.main;
                // The HUD is hidden so it is left out of the capture.
                Hud.enabled = false;
                _RenderTex = new RenderTexture(Screen.width, Screen.height, 24);
                _RenderTex.enableRandomWrite = false;
                mainCamera.targetTexture = _RenderTex;
                // Waits until the frame has finished before rendering and reading pixels.
                yield return new WaitForEndOfFrame();
                RenderTexture.active = _RenderTex;
                mainCamera.Render();

                // Bar heights are in base-resolution units and are converted to pixels; a 100-unit
                // bar with base height 1920 on a 960-pixel screen becomes 50.
                float stage = (this.StageNumber.rect.height * Screen.height) / Define.BASE_SCREEN_HEIGHT;
                float footer = (this.Footer.rect.height * Screen.height) / Define.BASE_SCREEN_HEIGHT;
                int height = (int)(Screen.height - (stage + footer));
                this.AnswerTex = new Texture2D(Screen.width, height, TextureFormat.RGB24, false);
                // Reads a band whose height leaves out both bars, starting footer pixels into the
                // render target.
                this.AnswerTex.ReadPixels(new Rect(0f, footer, Screen.width, height), 0, 0);
                this.AnswerTex.Apply();

                // Restores normal camera output and the HUD after releasing the render texture.
                mainCamera.targetTexture = null;
                RenderTexture.active = null;
                _RenderTex.Release();
                Hud.enabled = true;
        }

        void EnableChild(bool enable)
        {
                for (int i = 0; i < this.transform.childCount; ++i)
                {
                        Transform t = this.transform.GetChild(i);
                        t.gameObject.SetActive(enable);
                }
        }

        void OnComplete(bool isComplete)
        {
		Singleton<SoundManager>.Instance.ResumeBgm ();


                if (isComplete)
                {
                        this.Step1.SetActive(false);
                        this.Step2.SetActive(false);
                        ExecViewHint();
                        // The stage's hint flag is saved at once.
                        Singleton<SaveManager>.Instance.Stage[Singleton<GameManager>.Instance.StageNo].IsHint = true;
                        Singleton<SaveManager>.Instance.Save();
                        IgaworksInitManager.LogEventHintStage(Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex);
                }
                else
                {
                        // A video that was not completed closes the overlay without showing the
                        // answer.
                        this.OnClose();
                }
        }
        
        public void OnCancel(int spot)
        {
                // The spot argument is ignored.
                this.OnClose();
        }

        public void OnClose(int spot)
        {
        }
}
