/*
 * Builds the stage-select screen and lets the player page through it and pick a stage. Start finds
 * four page containers and their indicator buttons, then fills the pages with panels of five stage
 * slots, showing each stage as released, cleared or locked from the save data. Page changes come
 * from swipes through OnScroll or from the page, Next and Prev buttons; each sets the target page
 * and swaps the per-frame _Update delegate to a slide routine that moves the content until it
 * reaches that page, then resets the delegate. Choosing a released stage saves it and fades into
 * the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// _PageNum and _ScrollBarValue are static, so they keep their values when this scene is left and
/// loaded again: InitBar uses them to restore the last page and scrollbar position, and
/// _ScrollBarValue starts at 1 on the first visit.
/// </summary>
public class StageSelect : MonoBehaviour
{
    /// <summary>
    /// スクロールバーの現在値
    /// </summary>
    private static float _ScrollBarValue = 1f;

    /// <summary>
    /// ステージ１列の数
    /// </summary>
    private static readonly int Row = 5;

    /// <summary>
    /// スクロールの速さ
    /// </summary>
    private static readonly float ScrollSpeed = 3500f;

    /// <summary>
    /// ページの種類
    /// </summary>
    class PageData
    {
        /// <summary>
        /// ページのトランスフォーム
        /// </summary>
        public Transform Scroll;

        /// <summary>
        /// ページボタンオンの画像
        /// </summary>
        public GameObject On;

        /// <summary>
        /// ページボタンオフの画像
        /// </summary>
        public GameObject Off;
    }

    /// <summary>
    /// 現在のページ番号
    /// </summary>
    private static int _PageNum;

    /// <summary>
    /// 最大ページ数
    /// </summary>
    private static int MaxPage;

    /// <summary>
    /// スクロールビューターゲット
    /// </summary>
    [SerializeField]
    public Transform ScrollViewContext;

    /// <summary>
    /// エクストラメニュー
    /// </summary>
    [SerializeField]
    public GameObject MenuExt;

    /// <summary>
    /// ページボタン
    /// </summary>
    [SerializeField]
    public GameObject PageButton;

    /// <summary>
    /// スクロールバー
    /// </summary>
    [SerializeField]
    public Scrollbar ScrollBar;

    /// <summary>
    /// Nextボタン
    /// </summary>
    [SerializeField]
    public Button NextButton;

    /// <summary>
    /// Prevボタン
    /// </summary>
    [SerializeField]
    public Button PrevButton;

    /// <summary>
    /// ページ
    /// </summary>
    private PageData[] _Page;

    /// <summary>
    /// ステージボタン
    /// </summary>
    private Button[] _ButtonArray = new Button[Define.MAX_STAGE];

    /// <summary>
    /// スクロール中フラグ
    /// </summary>
    private bool _IsScroll = false;

    /// <summary>
    /// ディリゲート
    /// </summary>
    private System.Action _Update = () => { };

    /// <summary>
    /// アウェイク
    /// </summary>
    private void Awake()
    {
        IronSourceManager.HideBanner();
        // MaxPage is set before Start runs, and _Page is sized from it because Start,
        // SetPageButton and both slide routines index _Page by page number.
        MaxPage = 4;
        _Page = new PageData[MaxPage];
    }

    /// <summary>
    /// スタートイベント
    /// </summary>
    void Start()
    {
        // ページ探索
        for (int index = 0; index < MaxPage; index++)
        {
            // Each page, page0 to page3, is looked up by name both under the scroll content and
            // under the page-button container, so every name must exist under both parents or the
            // lines below fail on a null Transform.
            _Page[index] = new PageData();
            string page_name = string.Format("page{0}", index);
            _Page[index].Scroll = ScrollViewContext.Find(page_name);
            Transform trans = PageButton.transform.Find(page_name);
            trans.gameObject.SetActive(true);
            _Page[index].On = trans.Find("on").gameObject;
            _Page[index].Off = trans.Find("off").gameObject;
        }
        // Uses the static _PageNum left from the last visit, so Next and Prev start with the right
        // enabled state.
        SetNextPreButton();

        // ステージ作成
        GameObject prefabPanelChild = Resources.Load(Define.PATH_PREFAB_PANEL_STAGE) as GameObject;
        SaveManager.StageData[] stageData = SaveManager.Instance.Stage;
        GameObject panelChild = null;
        // One pass per stage: index is 0-based, stage_no is 1-based, and the save array is read by
        // stage_no, so its entry 0 is never read here.
        for (int index = 0; index < Define.MAX_STAGE; index++)
        {
            int stage_no = index + 1;

            // Slot within the current panel; slot 0 starts a new panel. Example: index 27 gives
            // slot 2 of the panel created at index 25.
            int childno = (index) % Row;
            if (childno == 0)
            {
                panelChild = Instantiate(prefabPanelChild, Vector3.zero, Quaternion.identity);
                // A panel's page is fixed when it is created: 30 stages per page on the iPhone X
                // series, 25 otherwise. Example: index 25 goes to page 1 normally but stays on
                // page 0 on the iPhone X series. With four pages this places at most 100 stages,
                // or 120.
                if (NativeSizeManager.IsIphoneXSeries()) {
                    int page = index / 30;
                    panelChild.transform.SetParent(_Page[page].Scroll, false);
                } else {
                    int page = index / 25;
                    panelChild.transform.SetParent(_Page[page].Scroll, false);
                }   
            }

            Transform trans = panelChild.transform.Find ("panel_stage_child" + childno);
            trans.gameObject.SetActive(true);

            // Released stages use the release child, or the clear child once cleared, and only
            // these get a click listener; locked stages show the lock child and store its button
            // with no listener.
            if (stageData [stage_no].IsReleased) {
                Transform trans_release = trans.Find ("release");
                if (stageData [stage_no].IsClear) {
                    trans_release = trans.Find ("clear");
                }
                trans_release.gameObject.SetActive (true);

                Button button = trans_release.GetComponent<Button> ();
                // stage_no is declared inside the loop body, so each lambda captures its own copy
                // and reports its own stage.
                button.onClick.AddListener (() => OnTouchStage (stage_no));
                _ButtonArray [index] = button;

                // オブジェクト
                Transform trans_upper = trans_release.Find ("up");
                // Stages 1 and 2 always show the tutorial mark and hide the clear mark under up
                // once cleared; other stages show the tutorial mark only while uncleared and only
                // if listed in Define.GIMMICK_TUTORIAL_STAGE_NO.
                if (stage_no == 1 || stage_no == 2) {
                    // ステージ１、２のギミックは「初回操作案内」
                    Transform trans_tutorial = trans_upper.Find ("tutorial");
                    trans_tutorial.gameObject.SetActive (true);

                    if (stageData [stage_no].IsClear) {
                        // ステージ１、２のギミックの前クリアしている場合は「クリアマーク」非表示
                        Transform trans_clear = trans_upper.Find ("clear");
                        RawImage image_clear = trans_clear.GetComponent<RawImage> ();
                        image_clear.enabled = false;
                    }
                } else {
                    if (!stageData [stage_no].IsClear) {
                        foreach (int i in Define.GIMMICK_TUTORIAL_STAGE_NO) {
                            if (stage_no == i) {
                                Transform trans_tutorial = trans_upper.Find ("tutorial");
                                trans_tutorial.gameObject.SetActive (true);
                                break;
                            }
                        }
                    }
                }

                // ステージ番号
                Transform trans_node = trans_release.Find ("down");
                Transform trans_num = trans_node.Find ("num");
                Text text_no = trans_num.GetComponent<Text> ();
                // Appends to whatever text the prefab's num label already holds.
                text_no.text += stage_no.ToString ();
            } else {
                Transform trans_lock = trans.Find ("lock");
                trans_lock.gameObject.SetActive (true);

                Button button = trans_lock.GetComponent<Button> ();
                _ButtonArray [index] = button;
            }
        }

        // スクロールバーの初期化
        StartCoroutine(InitBar());

        // シーン遷移
        if (FadeManager.Instance.GetFade() == FadeManager.Fade.FadeOut)
        {
            // Fades in only when the screen arrived faded out.
            FadeManager.Instance.BlackIn( 0.5f, () => { } );
        }
    }

    public void OnDestroy() {
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // ディリゲート
        _Update();
    }

    /// <summary>
    /// コルーチン
    /// </summary>
    IEnumerator InitBar() {
        // Waits until the end of the first frame, after Start has built the pages, before
        // restoring the scrollbar value and content position.
        yield return new WaitForEndOfFrame();
        ScrollBar.value = _ScrollBarValue;

        var rect= ScrollViewContext.GetComponent<RectTransform>();
        var pos = rect.localPosition;
        // Setting the content x to the negated page x brings that page into view; the slide
        // routines stop on the same target.
        pos.x = -_Page[_PageNum].Scroll.localPosition.x;
        rect.localPosition = pos;

        SetPageButton();
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnTouchTop() {
        // Like the other stage and menu handlers, this returns early unless
        // FadeManager.Instance.IsTransition is true; OnTouchExtClose has no such check.
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        SoundManager.Instance.PlaySe(SoundManager.Se.Cancel);
        FadeManager.Instance.BlackOut(0.5f, () => SceneManager.LoadScene("Title") );
    }

    /// <summary>
    /// ステージ押下
    /// </summary>
    /// <param name="index">ステージインデックス</param>
    void OnTouchStage(int index) {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }

        SoundManager.Instance.PlaySe(SoundManager.Se.Decide);

        // ステージ保存
        SaveManager.Instance.Config.RecordSelectStageIndex = index;
        // The 1-based stage number is stored and saved before leaving; Title's start button later
        // reads RecordSelectStageIndex as the next stage.
        SaveManager.Instance.Save();

        // ステージ選択ログを送信
        IgaworksInitManager.LogEventSelectStage(index);

        // ステージ決定
        OnTouchStageOK();
    }

    /// <summary>
    /// ステージ決定
    /// </summary>
    public void OnTouchStageOK() {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        // Saved to the static field before the scene changes so InitBar can restore it on return.
        _ScrollBarValue = ScrollBar.value;
        SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
        FadeManager.Instance.BlackOut(0.5f, () => SceneManager.LoadScene("Game"));
    }

    /// <summary>
    /// ステージ閉じる
    /// </summary>
    public void OnTouchStageClose() {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        SoundManager.Instance.PlaySe(SoundManager.Se.Cancel);
    }

    /// <summary>
    /// エクストラメニューを開く
    /// </summary>
    public void OnTouchExt() {
        if (!FadeManager.Instance.IsTransition)
        {
            return;
        }
        SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
        MenuExt.SetActive (true);
    }

    /// <summary>
    /// エクストラメニューを閉じる
    /// </summary>
    public void OnTouchExtClose() {
        SoundManager.Instance.PlaySe(SoundManager.Se.Cancel);
        MenuExt.SetActive (false);
    }

    /// <summary>
    /// UIの更新
    /// </summary>
    void Refresh() {
        SaveManager.StageData[] _StageSave = SaveManager.Instance.Stage;
        for ( int index = 1; index <= Define.MAX_STAGE; index++ ) {
            // Stage n maps to _ButtonArray[n - 1]; every entry must have been filled by Start.
            _ButtonArray[index - 1].interactable = _StageSave[index].IsReleased;
        }
    }

    /// <summary>
    /// スクロール判定
    /// </summary>
    public bool OnScroll(Vector2 start, Vector2 end)
    {
        // 補間
        if (_IsScroll)
        {
            // A swipe during a slide is ignored and reports false.
            return false;
        }

        int num = _PageNum;

        // ページめくり判定
        if (Mathf.Abs(start.x - end.x) > 50f) {
            // Only a horizontal drag longer than 50 units turns a page: dragging left goes to the
            // next page, right to the previous, clamped to 0 through MaxPage - 1. Example: on page
            // 3 a left drag stays on 3.
            if (start.x > end.x)
            {
                num++;
                if(num >= MaxPage) { num = MaxPage-1; }
                // The slide routine is installed before knowing whether the page changed; the
                // check below removes it again when it did not.
                _Update = UpdateScrollRight;
            }
            else {
                num--;
                if(num < 0) { num = 0; }
                _Update = UpdateScrollLeft;
            }
        }

        // The indicators are not refreshed here; the slide routine calls SetPageButton when it
        // reaches the target.
        if (_PageNum != num) {
            _IsScroll = true;
            _PageNum = num;

        } else {
            _IsScroll = false;
            _Update = () => { };
        }

        // True only when a slide to another page has started.
        return _IsScroll;
    }

    /// <summary>
    /// 右スクロール
    /// </summary>
    void UpdateScrollRight () {
        var rect= ScrollViewContext.GetComponent<RectTransform>();
        var pos = rect.localPosition;
        // Movement is scaled by frame time, about 58.3 units per frame at 60 frames per second
        // (3500 / 60); x decreases to reach a later page.
        var sa  = ScrollSpeed * Time.deltaTime;
        pos.x -= sa;
        // On reaching or passing the target the position snaps to it, so the last step cannot
        // overshoot, and the delegate goes back to doing nothing.
        if (pos.x <= -_Page[_PageNum].Scroll.localPosition.x) {
            pos.x = -_Page[_PageNum].Scroll.localPosition.x;
            _IsScroll = false;
            _Update = () => { };
            SetPageButton();
        }
        rect.localPosition = pos;
    }

    /// <summary>
    /// 左スクロール
    /// </summary>
    void UpdateScrollLeft()
    {
        var rect = ScrollViewContext.GetComponent<RectTransform>();
        var pos = rect.localPosition;
        var sa = ScrollSpeed * Time.deltaTime;
        // Mirror of UpdateScrollRight: x increases toward an earlier page and snaps on arrival.
        pos.x += sa;
        if (pos.x >= -_Page[_PageNum].Scroll.localPosition.x)
        {
            pos.x = -_Page[_PageNum].Scroll.localPosition.x;
            _IsScroll = false;
            _Update = () => { };
            SetPageButton();
        }
        rect.localPosition = pos;
    }

    /// <summary>
    /// ページボタン
    /// </summary>
    void SetPageButton() {
        // Only the indicator for _PageNum shows its on image; all others show off.
        for (int index = 0; index < MaxPage; index++) {
            if (_PageNum == index) {
                _Page[index].On.SetActive(true);
                _Page[index].Off.SetActive(false);
            }
            else {
                _Page[index].On.SetActive(false);
                _Page[index].Off.SetActive(true);
            }
        }

        SetNextPreButton();
    }

    /// <summary>
    /// ページボタン
    /// </summary>
    public void OnPageButton(int index) {
        if (_IsScroll) { return; }
        // Ignored while sliding or when the page is already shown.
        if (_PageNum == index) { return; }

        // Direction follows whether the target lies after or before the current page, so a jump of
        // several pages slides the whole distance at the same speed.
        if (index > _PageNum) {
            _PageNum = index;
            _IsScroll = true;
            _Update = UpdateScrollRight;
        }
        else {
            _PageNum = index;
            _IsScroll = true;
            _Update = UpdateScrollLeft;
        }
        // Unlike a swipe, a button press updates the indicators as the slide begins.
        SetPageButton();

    }

    /// <summary>
    /// Nextボタン
    /// </summary>
    public void OnNextButton () {
        // Goes through OnPageButton, so it is ignored during a slide.
        if (_PageNum + 1 < MaxPage) {
            OnPageButton(_PageNum + 1);
        }
    }

    /// <summary>
    /// Prevボタン
    /// </summary>
    public void OnPrevButton () {
        if (_PageNum - 1 >= 0) {
            OnPageButton(_PageNum - 1);
        }
    }

    /// <summary>
    /// Next、Prevボタン
    /// </summary>
    public void SetNextPreButton () {
        // The first page disables Prev, the last page disables Next, and pages between enable
        // both.
        if (0 == _PageNum) {
            PrevButton.interactable = false;
            NextButton.interactable = true;
        }
        else if (_PageNum + 1 >= MaxPage) {
            NextButton.interactable = false;
            PrevButton.interactable = true;
        }
        else {
            NextButton.interactable = true;
            PrevButton.interactable = true;
        }
    }
}
