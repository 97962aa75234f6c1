/*
 * Turns a Button into a round hit target and ties its enabled state to game and tutorial state. A
 * hit test measures the pointer's distance from the first child's screen position. Start picks the
 * button's tutorial role from its object name and hides some buttons during the tutorial. Update
 * then copies the enabled flag each frame, from the game manager normally or from the tutorial
 * manager while a tutorial runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleButton : Button, ICanvasRaycastFilter
{
        /// <summary>
        /// Screen-space centre of the hit circle, filled on the first hit test and reused after
        /// that.
        /// </summary>
        Vector2? _Pos;
        /// <summary>
        /// Hit radius in pixels, scaled once by the ratio of screen width to base width, so a ratio
        /// of 2 turns 90 into 180.
        /// </summary>
        float _Radius = 90f;
        TutorialCommand.Button _Button; 	//チュートリアル
        bool _IsBonus;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
                if (_Pos == null)
                {
                        // The centre comes from the first child, not from this object.
                        Transform trans = transform.GetChild(0);
                        if (trans != null)
                        {
                                Vector3 pos3D = Camera.main.WorldToScreenPoint(trans.transform.position);    //座標変換
                                _Pos = new Vector2(pos3D.x, pos3D.y);
                                RectTransform r = trans.GetComponent<RectTransform>();
                                if (r != null)
                                {
                                        _Radius *= Screen.width / Define.BASE_SCREEN_WIDTH;
                                }
                        }
                }

                //チュートリアル
                if (Singleton<TutorialManager>.Instance.IsTutorial && (_Button != TutorialCommand.Button.Start))
                {
                        // During a tutorial only the Start button accepts hits; every other circle
                        // button lets the pointer pass through.
                        return false;
                }
                // Strict less-than, so a point exactly on the radius misses.
                return (Vector2.Distance(sp, _Pos.Value) < _Radius);
        }

        protected override void Start()
        {
                base.Start();
                interactable = true;

		//チュートリアル
		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			//非表示で統一
			if (this.gameObject.name.IndexOf ("reset") >= 0) {
				// Names are matched by substring in this order, so the first matching word sets
				// the role; reset, screenshot and hint buttons are hidden for the whole tutorial.
				_Button = TutorialCommand.Button.Reset;
				this.gameObject.SetActive (false);
			} else if (this.gameObject.name.IndexOf ("screenshot") >= 0) {
				_Button = TutorialCommand.Button.ScreenShot;
				this.gameObject.SetActive (false);
			} else if (this.gameObject.name.IndexOf ("hint") >= 0) {
				_Button = TutorialCommand.Button.Hint;
				this.gameObject.SetActive (false);
			} else if (this.gameObject.name.IndexOf ("start") >= 0) {
				_Button = TutorialCommand.Button.Start;
			}
		} else if (this.gameObject.name.IndexOf("hint") >= 0){
            if (Singleton<GameManager>.Instance.IsBonusStage)
            {
                // On a bonus stage the hint button is switched off, and _IsBonus stops Update from
                // turning it back on.
                _IsBonus = true;
                interactable = false;
            }
        }
        }

        void Update()
        {
                bool enable = Singleton<GameManager>.Instance.IsEnableButton;
                //チュートリアル
                if (Singleton<TutorialManager>.Instance.IsTutorial)
                {
                        // The tutorial manager's per-button rule replaces the game-wide flag.
                        enable = Singleton<TutorialManager>.Instance.IsActiveButton(_Button);
                }


                // Writing only on a change avoids reassigning interactable every frame.
                if (enable != interactable && !_IsBonus)
                {
                        interactable = enable;
                }
        }
}
