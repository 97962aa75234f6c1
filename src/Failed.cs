/*
 * Runs the stage-failed dialog, with the hint button disabled on bonus stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class Failed : MonoBehaviour
{
        public Button Hint;

        void Start()
        {
                if (Singleton<GameManager>.Instance.IsBonusStage)
                {
                        Hint.interactable = false;
                }
        }

        void Update()
        {
        }

        public void OnOpen()
        {
                this.gameObject.SetActive(true);
        }

        public void OnClose()
        {
                // Close resumes the same attempt by restarting the ball, while OnRetry resets the
                // stage instead; both hide the banner.
                Singleton<GameManager>.Instance.RestartBall();
                this.gameObject.SetActive(false);
		IronSourceManager.HideBanner ();
        }

        public void OnRetry()
        {
                Singleton<GameManager>.Instance.Reset();
                this.gameObject.SetActive(false);
		IronSourceManager.HideBanner ();
        }
}
