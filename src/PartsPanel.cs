/*
 * Runs one footer button for a placeable part type, showing how many remain and whether it is the
 * selected part. The GameManager owns the counts and the selection. OnGUI polls both and updates
 * the label, the preview mesh and the pressed texture to match. Touch handlers select on release,
 * or on sliding off a pressed panel, and deselect on a second release. During a tutorial, a cover
 * panel blocks every part except the one the current TapPanel step names, and a red marker is
 * moved over that part.
 */
using UnityEngine;
using UnityEngine.UI;
using static TutorialCommand;

public class PartsPanel : MonoBehaviour {
        public Define.Parts Parts;
        /// <summary>
        /// Set only in Start when the part count is positive; while false, every other method
        /// returns at once.
        /// </summary>
        bool _IsUpdate;		//配置されてるか
        /// <summary>
        /// Last count shown, so the label is only rewritten when the count changes.
        /// </summary>
        int _OldNum;
        Text _Num;
        bool _IsSelected;
        /// <summary>
        /// Assigned only when the panel starts with parts, so later texture swaps check it for
        /// null.
        /// </summary>
        RawImage _Image;
        GameObject _Mesh;
	/// <summary>
	/// Set by a press on this panel and cleared on release or exit; release uses it to tell a
	/// deselect from a select.
	/// </summary>
	bool _IsTouchDown;	// タッチイベントに反応させる

        #region チュートリアル
        /// <summary>
        /// タップ無効の色でパネルを覆う
        /// </summary>
        GameObject _DisablePanel;

        bool _IsTutorialEnable;								//チュートリアルでの強制的な有効状態
        #endregion

        void Start()
        {
                _Num = this.transform.Find("num").GetComponent<Text>();
                _Mesh = this.transform.Find("mesh").gameObject;

                _DisablePanel = transform.Find("disable").gameObject;

                int num;
                Singleton<GameManager>.Instance.GetPartsInfo(Parts, out num);
                if (num > 0)
                {
                        _Num.text = num.ToString();
                        _IsUpdate = true;
                        _OldNum = num;
                        _Image = GetComponent<RawImage>();
                        _Mesh.SetActive(true);
                }
                else
                {
                        // With no parts at start, the button is turned off and the mesh hidden.
                        var button = GetComponent<UnityEngine.UI.Button>();
                        if (button != null)
                        {
                                button.enabled = false;
                        }
                        _Mesh.SetActive(false);
                }

		if (Singleton<TutorialManager>.Instance.IsTutorial) {
			// In a tutorial every panel starts covered, and OnGUI uncovers the target.
			_DisablePanel.SetActive (true);
		}
        }

        void Update()
        {
                if (!_IsUpdate) {
                        return;
                }
                if (_IsSelected) {
                        // While this panel is selected, the GameManager refreshes its panel state
                        // every frame.
                        Singleton<GameManager>.Instance.UpdatePartsPanel(Parts);
                }
        }

        /// <summary>
        /// OnGUI can run several times per frame, so each step here only acts on a change.
        /// </summary>
        public void OnGUI()
        {
                if (!_IsUpdate) {
                        return;
                }
                
		int num;
                Singleton<GameManager>.Instance.GetPartsInfo(Parts, out num);
                if (num != _OldNum)
                {
                        _OldNum = num;
                        if (num > 0)
                        {
                                _Num.text = num.ToString();
                                _Mesh.SetActive(true);
                        }
                        else
                        {
                                _Num.text = string.Empty;
                                // When the count reaches zero the selection is dropped, so an
                                // empty part cannot stay selected.
                                Singleton<GameManager>.Instance.DisableSelectingParts();
                                _Mesh.SetActive(false);
                        }
                }

                // Keeps _IsSelected and the pressed texture in step with the GameManager's
                // selection, whichever side changed it.
                if (this._IsSelected && !Singleton<GameManager>.Instance.IsSelectingParts(this.Parts))
                {
                        this._IsSelected = false;
                        if (_Image != null)
                        {
                                _Image.texture = Resources.Load<Texture>(Define.TEXTURE_BTN_FOOTER);
                        }
                }
                else if (!this._IsSelected && Singleton<GameManager>.Instance.IsSelectingParts(this.Parts))
                {
                        this._IsSelected = true;
                        if (this._Image != null)
                        {
                                this._Image.texture = Resources.Load<Texture>(Define.TEXTURE_BTN_FOOTER_PUSH);
                        }
                }

                #region  チュートリアル
                if (Singleton<TutorialManager>.Instance.IsTutorial)
                {
                        if (!_IsTutorialEnable && !_IsSelected && IsTutorialTarget()) {
                                _IsTutorialEnable = true;
				Singleton<TutorialManager>.Instance.RedPartsPanel.SetActive (true);
                                RectTransform rect = Singleton<TutorialManager>.Instance.RedPartsPanel.GetComponent<RectTransform> ();
                                Vector2 pos = rect.anchoredPosition;
                                // Panels are spaced 180 apart: parameter 0 puts the marker at
                                // -270, parameter 1 at -90.
                                pos.x = -450 + ((int)Singleton<TutorialManager>.Instance.CurrentParam + 1) * 180.0f;
                                rect.anchoredPosition = pos;

                                _DisablePanel.SetActive (false);
                        } else if(_IsTutorialEnable && !IsTutorialTarget()) {
				// When the step moves on, the marker is hidden and the cover restored.
				_IsTutorialEnable = false;
				Singleton<TutorialManager>.Instance.RedPartsPanel.SetActive (false);
				_DisablePanel.SetActive (true);
			}
                }
                #endregion
        }

        void OnTouchPanel()
        {
                if (!_IsUpdate) {
                        return;
                }

                int num = 0;
                Singleton<GameManager>.Instance.GetPartsInfo(Parts, out num);
                // Selects only an unselected panel that still has parts; a call while the panel is
                // selected does nothing.
                if (!_IsSelected && (num > 0))
                {
			_IsSelected = true;
			// update parts panel
                        Singleton<GameManager>.Instance.OnPartsPanel(this.Parts);
                        if (this._Image != null)
                        {
                                this._Image.texture = Resources.Load<Texture>(Define.TEXTURE_BTN_FOOTER_PUSH);
                        }
                        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);

                        #region チュートリアル
                        if (IsTutorialTarget()) {
                                // Selecting the target part completes the tutorial step.
                                Singleton<TutorialManager>.Instance.IsEndAction = true;
                        }
                        #endregion
                }
        }

        bool IsTutorialTarget()
        {
                if (Singleton<TutorialManager>.Instance.IsTutorial && Singleton<TutorialManager>.Instance.CurrentCmd == Cmd.TapPanel)
                {
			int spot = (int)Singleton<TutorialManager> .Instance.CurrentParam;
			// Only two mappings exist: parameter 0 targets HalfSlope and 1 targets HalfBlock; any
			// other part or parameter is not a target.
			if (Parts == Define.Parts.HalfSlope && spot == 0) {
				return true;
			} else if (Parts == Define.Parts.HalfBlock && spot == 1) {
				return true;
			}
                }

                return false;
        }

        public void OnTouchRelease()
        {
                if (!_IsUpdate) {
                        return;
                }

                #region チュートリアル
                // Non-target panels ignore touches during the tutorial.
                if (Singleton<TutorialManager>.Instance.IsTutorial && !IsTutorialTarget())
                {
                        return;
                }
                #endregion

                // A release after a press on the selected panel deselects it; any other release
                // tries to select.
                if (_IsSelected && _IsTouchDown)
                {
                        _IsSelected = false;
                        Singleton<GameManager>.Instance.DisableSelectingParts();
                        if (_Image != null)
                        {
                                _Image.texture = Resources.Load<Texture>(Define.TEXTURE_BTN_FOOTER);
                        }
                        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Cancel);
                }
                else
                {
                        OnTouchPanel();
                }
		// Always cleared, so the next release needs a fresh press.
		_IsTouchDown = false;
        }

        public void OnTouchDown()
        {
                if (!_IsUpdate) {
                        return;
                }

                //チュートリアル
                if (Singleton<TutorialManager>.Instance.IsTutorial && !IsTutorialTarget()) {
                        return;
                }
		_IsTouchDown = true;
        }

        public void OnPointerExit()
        {
                if (!_IsUpdate) {
                        return;
                }
                if (_IsTouchDown) {
                        // Sliding off a pressed panel selects it straight away instead of waiting
                        // for a release.
                        OnTouchPanel();
                }
                _IsTouchDown = false;
        }
}
