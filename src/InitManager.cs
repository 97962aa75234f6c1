/*
 * Handles startup for the first scene. Awake applies the inspector's logging switch and frame-rate
 * cap, and Start begins loading the "Game" scene through the splash loader. The ad, analytics,
 * language, notification and tutorial-text setup runs only inside that loader's completion
 * callback.
 */
using UnityEngine;

public class InitManager : MonoBehaviour
{
    public LoadSceneAsyncWithSplash _sceneAsync;
    [SerializeField] UnityLocalNotification.LocalNotificationActivity _localNotificationActivity;
    public bool IsDebug = true;
    public int TargetFrameRate = 30;

    void Awake()
    {
        // デバッグログ書き出しを設定
        Debug.unityLogger.logEnabled = IsDebug;

        // フレームレートを設定
        Application.targetFrameRate = TargetFrameRate;
    }

    // Use this for initialization
    void Start()
    {
        // The language setup runs before the notification and tutorial steps because both read
        // MLManager.Texts.
        _sceneAsync.LoadSceneAsync("Game", () =>
        {
            this.SetIronSource();
            this.SetAdbrix();
            this.SetMultiLanguage();
            this.SetNotificationMsg();
            this.SetGimmickTutorialTexts();
        });
    }

    void SetIronSource()
    {
        IronSourceManager.Init(false);

        IronSourceManager.LoadBanner(IronSourceBannerPosition.BOTTOM);
        IronSourceManager.LoadInterstitial();
    }

    void SetAdbrix()
    {
        IgaworksInitManager.LogEventFirstLogin();
        // Reads the saved selected stage, so a SaveManager must be findable in the loaded scene by
        // this point.
        IgaworksInitManager.LogEventSelectStage(SaveManager.Instance.Config.RecordSelectStageIndex);
    }

    void SetMultiLanguage()
    {
        UnityMyMultiLanguage.MLManager.Init();
        // The system language enum name, such as "Japanese", selects the table.
        UnityMyMultiLanguage.MLManager.LoadLanguage(Application.systemLanguage.ToString()); // OSから取得する言語に変更
    }

    void SetNotificationMsg()
    {
        // Each returned notification gets the same title and localized message, and then the whole
        // array is written back.
        var getPushNotifications = _localNotificationActivity.GetPushNotificationByCount();

        for (int i = 0; i < getPushNotifications.Length; i++)
        {
            getPushNotifications[i].Title = "WoodyBlock";
            getPushNotifications[i].Message = UnityMyMultiLanguage.MLManager.Texts.GAME_LOCALNOTIFICATION;

        }

        _localNotificationActivity.SetPushNotificationByCount(getPushNotifications);
    }

    void SetGimmickTutorialTexts()
    {
        var texts = UnityMyMultiLanguage.MLManager.Texts; // 関数にすると遅いので事前に作っておく

        // Each slot of the shared GIMMICK_TUTORIAL_DESC array is indexed by its GimmickTutorial
        // value, so the enum and the array length must agree.
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.Arrow] = texts.GIMMICK_TUTORIAL_1_ARROW;
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.Bridge] = texts.GIMMICK_TUTORIAL_2_BRIDGE;
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.Elevator] = texts.GIMMICK_TUTORIAL_3_ELEVATOR;
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.Conveyor] = texts.GIMMICK_TUTORIAL_4_CONVEYOR;
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.Switch] = texts.GIMMICK_TUTORIAL_5_SWITCH;
        Define.GIMMICK_TUTORIAL_DESC[(int)Define.GimmickTutorial.LightBlock] = texts.GIMMICK_TUTORIAL_6_LIGHT_BLOCK;
    }
}
