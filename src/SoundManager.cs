/*
 * サウンド管理（常駐オブジェクト）
 * BGM は BgmSource でフェードイン・アウト（Update で進める）、SE は SeSource で鳴らす。
 * BGM の音量 = フェード音量 * BgmConfigVolume（設定の ON=1 / OFF=0）。
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>SE 種別（SeClips の並び）</summary>
    public enum Se { Start, Decide, Cancel, Failed, Goal, Clear, SelectObject, PutObject }

    public AudioSource BgmSource;   // BGM 用
    public AudioSource SeSource;    // SE 用
    public AudioClip   Bgm;         // BGM
    public AudioClip[] SeClips;     // SE

    /// <summary>BGM 設定音量（1 or 0）</summary>
    public float BgmConfigVolume { get; set; }

    float _Volume;  // フェード音量
    float _Fade;    // フェード速度（毎秒、+ イン / - アウト）

    void Start()
    {
        BgmConfigVolume = Singleton<SaveManager>.Instance.Config.IsBgm ? 1 : 0;
    }

    void Update()
    {
        if (_Fade != 0)
        {
            _Volume = Mathf.Clamp01(_Volume + _Fade * Time.deltaTime);
            if (_Volume <= 0 && _Fade < 0) BgmSource.Stop();
            if (_Volume <= 0 || _Volume >= 1) _Fade = 0;
        }
        BgmSource.volume = _Volume * BgmConfigVolume;
    }

    /// <summary>BGM を頭から再生しフェードイン</summary>
    public void PlayBgm(float fadeSeconds)
    {
        BgmSource.clip = Bgm;
        BgmSource.Play();
        _Volume = 0;
        _Fade = 1 / fadeSeconds;
    }

    /// <summary>フェードアウトして停止</summary>
    public void StopBgm(float fadeSeconds)
    {
        _Fade = -1 / fadeSeconds;
    }

    public void PauseBgm()  { BgmSource.Pause(); }
    public void ResumeBgm() { BgmSource.UnPause(); }

    public void PlaySe(Se se)
    {
        SeSource.PlayOneShot(SeClips[(int)se]);
    }
}
