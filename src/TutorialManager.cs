/*
 * チュートリアル管理（Game シーン）
 * ステージ1・2の初回（Config.IsTutorial1/2 が未記録）に TutorialCommand.Tutorial1/2 を一手ずつ実行する。
 * 待ちのコマンドはスクリプト側が IsEndAction を立てるまで進まない。リストが終わると IsTutorial は false。
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static TutorialCommand;

public class TutorialManager : Singleton<TutorialManager>
{
    public GameObject RedArrow;         // 押す矢印ボタンの強調
    public GameObject RedNextWorld;     // 次のステージボタンの強調
    public GameObject RedPartsPanel;    // 選ぶパーツパネルの強調
    public UnityEngine.UI.Text Message; // メッセージ

    public bool   IsTutorial   { get; private set; }
    public Cmd    CurrentCmd   { get; private set; }
    public object CurrentParam { get; private set; }
    /// <summary>待ちのコマンドで求めた操作が済んだ</summary>
    public bool   IsEndAction  { get; set; }

    List<Data> _List;
    /// <summary>
    /// Which button the current step lets the player press; IsActiveButton compares against it, and
    /// Button.None, set by ButtonOff, matches only a query for None.
    /// </summary>
    Button _Button = Button.None;                       // ButtonOn のボタン
    List<GameObject> _Floors = new List<GameObject>();  // チュートリアル床
    GameObject _Navi;

    void Awake()
    {
        var config = Singleton<SaveManager>.Instance.Config;
        int no = Singleton<GameManager>.Instance.StageNo;
        // Stage 1 gets Tutorial1 unless Config.IsTutorial1 is set, and stage 2 likewise gets
        // Tutorial2; any other case gives null, so IsTutorial is false and Run does nothing.
        // StageNo is read here, so GameManager must hold it before this Awake.
        _List = no == 1 && !config.IsTutorial1 ? Tutorial1 : no == 2 && !config.IsTutorial2 ? Tutorial2 : null;
        IsTutorial = _List != null;
    }

    /// <summary>開始（フェードイン後）</summary>
    public void Run()
    {
        if (_List != null) StartCoroutine(Exec());
    }

    public bool IsActiveButton(Button button)
    {
        return _Button == button;
    }

    IEnumerator Exec()
    {
        var game = Singleton<GameManager>.Instance;
        for (int i = 0; i < _List.Count; i++)
        {
            CurrentCmd = _List[i].Command;
            CurrentParam = _List[i].Param;
            // Cleared before every step, so a flag raised during an earlier step cannot release
            // the next wait.
            IsEndAction = false;
            switch (CurrentCmd)
            {
                case Cmd.ButtonOn: _Button = (Button)CurrentParam; break;
                case Cmd.ButtonOff: _Button = Button.None; break;
                case Cmd.StartBall: game.StartBall(); break;
                case Cmd.Wait: yield return new WaitForSeconds((float)CurrentParam); break;
                case Cmd.FontSize: Message.fontSize = (int)CurrentParam; break;
                case Cmd.OnViewFloor:
                {
                    // {x, y, h}、1 は次の PutParts のセル、0 は置ける床すべて
                    var p = CurrentParam as int[];
                    // Param is either int[] {x, y, h} or a boxed int. The value 1 takes the cell
                    // of the first PutParts from this step on: for example, {2, 3, 1} gives one
                    // floor at (2, 0.5, 3). The value 0 leaves p null and marks every Normal floor
                    // with nothing at level 0.
                    if (p == null && (int)CurrentParam == 1)
                        p = (int[])_List.Skip(i).First(d => d.Command == Cmd.PutParts).Param;
                    var prefab = (GameObject)Resources.Load(Define.PATH_PREFAB_TUTORIAL_FLOOR);
                    for (int x = 0; x < Define.FLOOR_X; x++)
                        for (int y = 0; y < Define.FLOOR_Y; y++)
                            if (p != null ? x == p[0] && y == p[1] : game.Floor[x, y] == Define.Floor.Normal && !game.IsSetObject(x, y, 0))
                                _Floors.Add(Instantiate(prefab, new Vector3(x, (p != null ? p[2] : 0) * 0.5f, y), Quaternion.identity));
                    break;
                }
                case Cmd.OffViewFloor:
                    foreach (var obj in _Floors) Destroy(obj);
                    _Floors.Clear();
                    break;
                case Cmd.TapNaviOn:
                {
                    var pos = (float[])CurrentParam;
                    // Parented with worldPositionStays false, so the float[] {x, y} param becomes
                    // an anchored UI position under this object; only the latest navi is held in
                    // _Navi.
                    _Navi = Instantiate((GameObject)Resources.Load(Define.PREFAB_TUTORIAL_NAVI), Vector3.zero, Quaternion.identity);
                    _Navi.transform.SetParent(transform, false);
                    _Navi.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos[0], pos[1]);
                    break;
                }
                case Cmd.ActClosePanel:
                    // 開いている操作パネルを決定して閉じ、パーツの選択も解く
                    if (game.PartsPanelOperate.gameObject.activeSelf) game.PartsPanelOperate.OnDecide();
                    game.DisableSelectingParts();
                    break;
                case Cmd.WaitFailed:
                    while (!IsEndAction) yield return null;
                    yield return new WaitForSeconds((float)CurrentParam);
                    game.RestartBall();
                    break;
                case Cmd.TapArrow:
                    RedArrow.SetActive(true);
                    // Shows the arrow highlight, then waits like the other tap steps; nothing in
                    // this loop hides it again.
                    goto case Cmd.TapButton;
                case Cmd.TapButton:
                case Cmd.TapPanel:
                case Cmd.PutParts:
                case Cmd.DecideParts:
                case Cmd.WaitClear:
                    while (!IsEndAction) yield return null;
                    // The tap navi is removed only when a PutParts step finishes.
                    if (CurrentCmd == Cmd.PutParts && _Navi != null) Destroy(_Navi);
                    break;
            }
        }
        IsTutorial = false;
    }
}
