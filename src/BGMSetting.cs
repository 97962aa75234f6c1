/*
 * Shows and toggles the background music setting. On start it loads the saved config and picks the
 * on or off texture. Each accepted click flips the flag, updates the texture, saves the config and
 * sets the sound manager's BGM volume to 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGMSetting : MonoBehaviour
{
    public RawImage Image;
    public Texture BgmOn;
    public Texture BgmOff;

    bool _IsOn;

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
        // Load runs before Config is read, so the icon shows the saved value.
        Singleton<SaveManager>.Instance.Load();
        _IsOn = Singleton<SaveManager>.Instance.Config.IsBgm;
        Image.texture = _IsOn ? BgmOn : BgmOff;
    }

    //===========================================================
    // <summary>更新</summary>
    //===========================================================
    void Update()
    {
    }

    //===========================================================
    // <summary>クリック時の処理</summary>
    //===========================================================
    public void OnClick()
    {
        // Clicks are ignored unless the fade manager reports IsTransition as true.
        if (Singleton<FadeManager>.Instance.IsTransition == false)
            return;
        _IsOn = !_IsOn;
        Image.texture = _IsOn ? BgmOn : BgmOff;
        Singleton<SaveManager>.Instance.Config.IsBgm = _IsOn;
        Singleton<SaveManager>.Instance.Save();
        Singleton<SoundManager>.Instance.BgmConfigVolume = _IsOn ? 1 : 0;
    }
}
