/*
 * Shows a splash, loads a scene, then reveals it. A single coroutine fades a CanvasGroup in and
 * runs the caller's callback once fully faded in. It then loads the scene with activation held
 * back, waits, fades out, and only then lets the scene activate. _alphaCounter is the fade state
 * shared by both fade steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneAsyncWithSplash : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private float _fadeSpeed = 1f;
    [SerializeField] private float _loadEndDelay = 1f;
    private float _alphaCounter;
    private AsyncOperation _asyncLoad;
    private System.Action _callBackStartUp;

    private void Awake()
    {
        // The splash starts invisible, so the fade-in begins from zero.
        SetSplashScreenAlpha(0);
    }

    public void LoadSceneAsync(string sceneName, System.Action callBackStartUp)
    {
        _callBackStartUp = callBackStartUp;
        StartCoroutine(StartLoadSceneAsync(sceneName));
    }

    public void LoadSceneAsync(int buildIndex, System.Action callBackStartUp)
    {
        // The build-index overload passes the scene path on; SceneManager.LoadSceneAsync accepts a
        // path as well as a name.
        var sceneName = SceneUtility.GetScenePathByBuildIndex(buildIndex);
        LoadSceneAsync(sceneName, callBackStartUp);
    }

    private IEnumerator StartLoadSceneAsync(string sceneName)
    {
        //Splash Screenをフェードイン
        while (FadeInSplashScreen())
            yield return null;

        //コールバック関数を呼び出す
        RunStartUpActions();

        //指定したシーンの読み込み開始
        _asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        //読込終了直後にシーン移行しないようにする
        _asyncLoad.allowSceneActivation = false;

        //90％まで読み込んだら終了とみなす
        while (_asyncLoad.progress < 0.89f)
            yield return null;

        //ロードが終了したことを確実に表示するために、少し待ってから次の処理を行う
        yield return new WaitForSeconds(_loadEndDelay);

        //Splash Screenをフェードアウト
        while (FadeOutSplashScreen())
            yield return null;

        //シーン移行を許可する
        _asyncLoad.allowSceneActivation = true;
    }

    private bool FadeInSplashScreen()
    {
        // The raw counter can overshoot past 1, and only the applied alpha is clamped. The loop
        // ends on the frame the counter reaches 1.
        SetSplashScreenAlpha(_alphaCounter + Time.deltaTime * _fadeSpeed);
        return _alphaCounter < 1;
    }

    private bool FadeOutSplashScreen()
    {
        // The counter can drop below 0 here, which ends the fade-out loop.
        SetSplashScreenAlpha(_alphaCounter - Time.deltaTime * _fadeSpeed);
        return _alphaCounter > 0;
    }

    private void RunStartUpActions()
    {
        if (_callBackStartUp != null)
            _callBackStartUp();
    }

    private void SetSplashScreenAlpha(float alphaCounter)
    {
        _alphaCounter = alphaCounter;
        _canvasGroup.alpha = Mathf.Clamp(_alphaCounter, 0f, 1f);
    }
}
