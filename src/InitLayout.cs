/*
 * シーン Init のレイアウト.
 * The persistent main object (Main, SaveManager, SoundManager with its BGM and SE
 * AudioSources and placeholder clips) and the InitManager with its splash (LoadSceneAsyncWithSplash
 * and its CanvasGroup) and LocalNotificationActivity.
 */
using System;
using UnityEngine;
using static PrefabLayout;

public static class InitLayout
{
    public static void Build()
    {
        // 常駐オブジェクト
        var main = new GameObject("Main", typeof(Main), typeof(SaveManager));
        var sound = main.AddComponent<SoundManager>();
        sound.BgmSource = Obj("bgm", main.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.SeSource = Obj("se", main.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.Bgm = Resources.Load<AudioClip>("sound/bgm");
        sound.SeClips = Array.ConvertAll(Enum.GetNames(typeof(SoundManager.Se)), se => Resources.Load<AudioClip>("sound/" + se));

        // 起動
        var init = new GameObject("InitManager");
        var manager = init.AddComponent<InitManager>();
        Set(manager, "_localNotificationActivity", init.AddComponent<UnityLocalNotification.LocalNotificationActivity>());
        var splash = UI("splash", null);
        splash.AddComponent<Canvas>();
        manager._sceneAsync = splash.AddComponent<LoadSceneAsyncWithSplash>();
        Set(manager._sceneAsync, "_canvasGroup", splash.AddComponent<CanvasGroup>());
    }
}
