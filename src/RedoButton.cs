/*
 * Keeps the redo button's look and clickability in step with HistoryManager's redo state and
 * GameManager's button flag, and performs the redo on touch. During the tutorial the button
 * instead follows TutorialManager's Next button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedoButton : MonoBehaviour
{
	public RawImage Image;
	public Text		TextBack;
	public GameObject TutorialPanel; // チュートリアル用ブロック

	private bool	_Enable;
	private Button	_Button;
	
	//================================================================
	//  イベント
	//================================================================

	private void Start()
    {	
		// The button starts disabled until Update works out the proper state.
		_Button = GetComponent<Button>();
		_Button.interactable = false;
		Enable(false);
	}

	private void Update()
    {	
		if (Singleton<TutorialManager>.Instance.IsTutorial)
        {
			if (Singleton<TutorialManager>.Instance.IsTutorial)
			{
				if (!_Enable && Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Next))
				{
					TutorialPanel.SetActive(true);
					Enable(true);
				}
				else if (_Enable && !Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Next))
				{
					TutorialPanel.SetActive(false);
					Enable(false);
				}
			}
			return;
        }

		// Enable runs only when the wanted state differs from the current one.
		bool f = Singleton<HistoryManager>.Instance.IsRedo && Singleton<GameManager>.Instance.IsEnableButton;
		if (_Enable != f)
		{
			Enable(f);
		}
    }

	public void OnTouch()
    {	
		// Touches are ignored while the button is disabled or GameManager blocks buttons. In the
		// tutorial, a touch counts only during a TapButton step for Next, and it ends that step
		// before redoing.
		if (!_Enable) return;
		if (!Singleton<GameManager>.Instance.IsEnableButton) return;

		if (Singleton<TutorialManager>.Instance.IsTutorial)
		{
			if (Singleton<TutorialManager>.Instance.CurrentCmd == TutorialCommand.Cmd.TapButton && (TutorialCommand.Button)Singleton<TutorialManager>.Instance.CurrentParam == TutorialCommand.Button.Next)
            {
				Singleton<TutorialManager>.Instance.IsEndAction = true;
			}
			else
            {
				return;
            }
        }

		// SE
		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);

		Singleton<HistoryManager>.Instance.Redo();
	}
	
	//================================================================
	//  制御部
	//================================================================

	// ボタンのON/OFF
	private void Enable(bool enable)
	{
		// Switching off sets the image to quarter alpha and blocks clicks, and switching on
		// restores full alpha. _Enable mirrors this for Update and OnTouch.
		_Enable = enable;
		if (_Enable)
		{
			Color c = Image.color;
			c.a = 1.0f;
			Image.color = c;

			c.a = 1.0f;
			_Button.interactable = true;
		}
		else
		{
			Color c = Image.color;
			c.a = 0.25f;
			Image.color = c;

			c.a = 0.25f;
			_Button.interactable = false;
		}
	}
}
