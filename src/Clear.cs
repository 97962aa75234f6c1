/*
 * Drives the stage-clear dialog. Opening it shows the selection panel and sets which follow-on
 * buttons can be pressed. Its handlers close it, move to the next stage, return to stage select or
 * hand over to the screenshot view. While a tutorial runs, most buttons are locked on open, and
 * Update lets the tutorial manager switch the next-stage and stage-select buttons on step by step.
 * Several exits hide the banner ad before handing control back to the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clear : MonoBehaviour
{
        public GameObject SelectPanel;
        public GameObject WaitPanel;
        public ScreenShot SS;
        public Slider Gauge;
        public Button PlayButton;
        public Button NextStageButton;
        public Button Close;
        public Button StageSelect;
        public Button SSBtn;
        public Text Percent;
        public Text TextWaiting;
        public Text TextComplate;

        /// <summary>
        /// Per-frame step called from Update; Start sets it to the idle ExecWait, and Update needs
        /// that done before its first call.
        /// </summary>
        System.Action _Exec;
        float _Timer;
        readonly float MAX_WAIT_SEC = 5.0f;
        readonly float SEC_BLINK = 1.0f;

        void Start()
        {
                _Exec = ExecWait;

				if (Singleton<TutorialManager>.Instance.IsTutorial) {
					Close.interactable = false;
					StageSelect.interactable = false;
					NextStageButton.interactable = false;
					SSBtn.interactable = false;
				}
        }

        void Update()
        {
                _Exec();

		if(Singleton<TutorialManager>.Instance.IsTutorial) {
			UpdateTutorialButton ();
		}
        }

        void ExecWait()
        {

        }

        void ExecNextStage()
        {
                _Timer += Time.deltaTime;
                if (_Timer >= MAX_WAIT_SEC)
                {
                        _Timer = MAX_WAIT_SEC;
                        _Exec = ExecWait;
                        PlayButton.interactable = true;
                        TextWaiting.gameObject.SetActive(false);
                        TextComplate.gameObject.SetActive(true);
                }

                float per = _Timer / MAX_WAIT_SEC;
                Gauge.value = per;
                Percent.text = ((int)(per * 100)).ToString() + " %";

                float blinkTime = _Timer % SEC_BLINK;
                int dots = (int)(blinkTime * 4);
                TextWaiting.text = Define.TEXT_NOW_LOADING;
                for (int i = 0; i < dots; ++i)
                {
                        TextWaiting.text += ".";
                }
        }

        public void OnOpen()
        {
                this.gameObject.SetActive(true);

                SelectPanel.SetActive(true);

                WaitPanel.SetActive(false);
                // The bound check comes first, so Stage[StageNo + 1] is only read when a next
                // entry can exist; both branches only ever disable the button, never re-enable it.
                if (Singleton<GameManager>.Instance.StageNo >= Define.MAX_STAGE)
                {
                        NextStageButton.interactable = false;
                }
                else if (!Singleton<SaveManager>.Instance.Stage[Singleton<GameManager>.Instance.StageNo + 1].IsReleased)
                {
                        NextStageButton.interactable = false;
                }

		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			// Marks the current tutorial action as finished once the dialog appears, then locks
			// the four exits the tutorial controls.
			Singleton<TutorialManager>.Instance.IsEndAction = true;
			Close.interactable = false;
			StageSelect.interactable = false;
			SSBtn.interactable = false;
			NextStageButton.interactable = false;
		}

        }

        public void OnClose()
        {
		// During a tutorial the dialog cannot be dismissed this way.
		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			return;
		}

                this.gameObject.SetActive(false);
		IronSourceManager.HideBanner ();
                // Closing resumes the current stage by restarting the ball.
                Singleton<GameManager>.Instance.RestartBall();
        }

        public void OnButtonTwitter_Click()
        {
            // Posts a fixed promotional message with a store address appended.
            string strUrl = "https://play.google.com/store/apps/details?id=com.example.app";
            string message = "やればやるほど頭が良くなるアプリ！\n" + strUrl;
            TwitterKit.Unity.TwitterManager.PostMessage(message, null);
        }

        public void OnNext()
        {
                // The interstitial is requested before the stage change, both within the same
                // call.
                IronSourceManager.ShowInterstitial();
                ToNextStage ();       
        }

        void ToNextStage()
        {
		IronSourceManager.HideBanner ();
                Singleton<GameManager>.Instance.NextStage();
		// In a tutorial, moving on also counts as completing the current tutorial step.
		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			Singleton<TutorialManager>.Instance.IsEndAction = true;
		}
        }

        public void OnStageSelect()
        {
		IronSourceManager.HideBanner();
                Singleton<GameManager>.Instance.OnReturn();
        }

        public void OnPlay()
        {
                this.gameObject.SetActive(false);
                // Unlike OnNext, this shows no interstitial and does not hide the banner.
                Singleton<GameManager>.Instance.NextStage();
        }

		//チュートリアル中のボタンの有効状態を更新
		void UpdateTutorialButton() {
			//閉じる
			if (Close.interactable && !Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Close)) {
				// Close is only ever switched off in this method.
				Close.interactable = false;
			} else if(!Close.interactable && Singleton<TutorialManager>.Instance.IsActiveButton (TutorialCommand.Button.Close)) {
			}

			//次のステージボタン
			if (NextStageButton.interactable && !Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.NextWorld)) {
				NextStageButton.interactable = false;
				// The red highlight follows the next-stage button's state.
				Singleton<TutorialManager>.Instance.RedNextWorld.SetActive (false);
			} else if (!NextStageButton.interactable && Singleton<TutorialManager>.Instance.IsActiveButton (TutorialCommand.Button.NextWorld)) {
				NextStageButton.interactable = true;
				Singleton<TutorialManager>.Instance.RedNextWorld.SetActive (true);

				// On stage 2 the stage-select button is unlocked together with next stage, and it
				// stays on afterwards.
				if (Singleton<GameManager>.Instance.StageNo == 2) {
					this.StageSelect.interactable = true;
				}
			}
		}

        public void OnScreenShot()
        {
		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			return;
		}

                // The dialog is closed and play restarted before the screenshot view opens.
                this.gameObject.SetActive(false);
                Singleton<GameManager>.Instance.RestartBall();

                SS.OnOpenEx();
        }


        void OnDestroy()
        {
                // Hides the banner even when the dialog is destroyed without being closed.
                IronSourceManager.HideBanner();
        }
}
