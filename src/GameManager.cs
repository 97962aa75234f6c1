/*
 * Runs one puzzle stage. It loads the saved stage number, builds the level from a stage asset
 * (start, tunnels, fixed stage blocks, goal, ball and floor grid), and records every occupied grid
 * cell as a SetData entry in a list that the placement, erase and query methods all share. A
 * per-frame delegate steps through a startup sequence (answer hint, fade-in, one-time gimmick
 * tutorial) and then idles. The player picks a part from a stock list and places it through a
 * checker component whose callbacks adjust the stock count, then starts the ball. On failure,
 * RestartBall respawns the ball and resets gimmicks, tunnels and switch blocks, while stage
 * changes save the next stage number and reload the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Most members reach state through Singleton&lt;GameManager&gt;.Instance rather than this, so
/// every call works on the registered instance's stage, lists and selection.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    #region Serialize - Dataクラス
    /// <summary>
    /// One occupied grid cell. x and y are floor coordinates, and h is height in half-block steps,
    /// so world y is h * 0.5. Dummy entries mark extra cells that a taller piece also fills, so
    /// coordinate lookups treat those cells as occupied too.
    /// </summary>
    public class SetData
    {
        public int x, y, h;
        public Define.Direction Dir;
        public Define.Parts Parts;
        public GameObject Object;
        public bool IsStageObject;
        public bool IsDummy;

        public SetData()
        {
            x = y = h = 0;
            this.Dir = Define.Direction.Down;
            this.Parts = Define.Parts.None;
            this.IsStageObject = false;
            this.IsDummy = false;
        }
        /// <summary>
        /// Leaves Object null and both flags false; callers assign them after construction when
        /// they need them.
        /// </summary>
        public SetData(int x, int y, int h, Define.Parts parts, Define.Direction dir)
        {
            this.x = x;
            this.y = y;
            this.h = h;
            this.Dir = dir;
            this.Parts = parts;
        }
    }
    #endregion

    #region Serialize - Dataクラス
    /// <summary>
    /// One entry in the player's part stock: which part it is, how many placements remain, and the
    /// direction handed to a checker while placing.
    /// </summary>
    public class PartsData
    {
        public Define.Parts parts;
        public Define.Direction Dir;
        /// <summary>
        /// Checker callbacks decrement this on each put and increment it on each erase, so it
        /// always reflects the placements still available.
        /// </summary>
        public int num = 1;

        public PartsData()
        {
            parts = Define.Parts.HalfSlope;
            num = 1;
            Dir = Define.Direction.Down;
        }
    }
    #endregion

    #region Serialize - Dataクラス
    /// <summary>
    /// トンネル色変更データ
    /// </summary>
    public class TunnelData
    {
        /// <summary>
        /// Per-renderer material instance of one tunnel, kept so its colour can be dimmed and relit
        /// later without rebuilding the tunnel.
        /// </summary>
        public Material Mat;
        public Color BaseColor;
        /// <summary>
        /// Set to true once the ball has passed through a tunnel with this Id. The goal gate opens
        /// only after every entry's flag is true.
        /// </summary>
        public bool     Flag;
        public int      Id;

        public TunnelData()
        {
            Mat       = null;
            BaseColor = Color.white;
            Flag      = false;
            Id        = 0;
        }
    }
    #endregion

    [SerializeField] public StageAsset StageData;
    [SerializeField] public StageAsset BonusStageData;
    /// <summary>
    /// Below Define.BONUS_STAGE_INDEX this indexes StageData.Stage; at or above it, it is offset
    /// into BonusStageData.Stage. Awake overwrites it from the save record when one exists.
    /// </summary>
    [SerializeField] public int StageNo;

    /// <summary>
    /// Inspector button that invokes Jump, reloading the scene on the StageNo currently set in the
    /// inspector.
    /// </summary>
    [Button( "Jump", "移動" )]
    public int JumpButton;

    [SerializeField] public ClearAsset ClearData;
    [SerializeField] public Hint Hint;
    [SerializeField] public Clear ClearObject;
    [SerializeField] public Failed FailedObject;
    [SerializeField] public TutorialGimmick GimmickTutorial;
    [SerializeField] public ReviewDialog Review;
    [SerializeField] public ReviewDialog ReleaseStagePopup;
    [SerializeField] public Button _buttonHint;

    /// <summary>
    /// Carries the stage number across a scene reload. Awake fills it from the saved record, and -1
    /// there means the inspector's StageNo is kept.
    /// </summary>
    [NonSerialized] public static int NextStageNo = -1;

    public List<PartsData>                 PartsList { get; internal set; }
    /// <summary>
    /// Indexed [x, y] over FLOOR_X by FLOOR_Y. It is rebuilt by SetFloor on every Reset.
    /// </summary>
    public Define.Floor[,]                 Floor { get; private set; }
    public bool                            IsGUI { get; set; }
    public Define.StageColor               StageColor { get; private set; }

    /// <summary>
    /// Stage data chosen in Reset; every build and query method reads the layout from it.
    /// </summary>
    StageAsset.StageData    _CurrentStage;
    /// <summary>
    /// Every occupied cell, including dummy cells above tall parts and below raised switch blocks.
    /// SetObject replaces it with an empty list before each build.
    /// </summary>
    List<SetData>           _Object;
    /// <summary>
    /// Current placement checker or erase controller. Each new one destroys and replaces the
    /// previous object.
    /// </summary>
    GameObject              _SelectingObject;
    /// <summary>
    /// Index into PartsList of the selected part, or -1 for none. SelectParts and PartsPanelData
    /// turn the resulting out-of-range lookup into "nothing selected".
    /// </summary>
    int                     _IndexPartsList  = -1;

    Ball                    _Ball;
    /// <summary>
    /// Computed by CreateStage from the start wall and reused by every CreateBall, so a restart
    /// spawns the ball where the first build did.
    /// </summary>
    Vector3                 _PosBall;
    Define.Direction        _DirBall;

    PartsGoal               _GoalComp;
    Animation               _GoalAnimation;
    /// <summary>
    /// GetGoal returns the goal at its own cell only while this is true. EnableGoal sets it, and
    /// SetTunnelPos sets it once all tunnels are lit.
    /// </summary>
    bool                    _OpenedGoal      = true;

    /// <summary>
    /// Built once per instance by CreateTunnel, which returns early when this is already set.
    /// </summary>
    TunnelData[]            _Tunnel; 

    /// <summary>
    /// Raised by AddObject and RemoveObject and cleared in LateUpdate, so it stays true only for
    /// the rest of the frame in which the grid changed.
    /// </summary>
    public bool IsChangedObject { get; set; }
    /// <summary>
    /// True while the ball is rolling. It blocks a second StartBall and makes IsEnableButton false.
    /// </summary>
    bool                    _IsStart;
    PartsReplaceControler   _Replace;
    /// <summary>
    /// Current step of the startup state machine; Update calls it every frame.
    /// </summary>
    Action                  _Update;
    public bool IsMoveCamera { get; set; }

    public bool IsBonusStage { get; set; }
    bool _IsClearAnalytics = false;
    public GameObject PartsPanelSelect;

    public PartsPanelOperate PartsPanelOperate;

    [SerializeField]
    private ObrarexComment.CommentController _commentController;

    /// <summary>
    /// Order matters: save data must load before the stage number is read, and StageNo and
    /// StageColor must be set before Reset builds the stage.
    /// </summary>
    private void Awake()
    {
        if( NativeSizeManager.IsIphoneXSeries() )
        {
            // When NativeSizeManager.IsIphoneXSeries reports true, the orthographic camera is
            // widened so the board fits the taller screen.
            Camera.main.orthographicSize = 9.2f;
        }

        // Caps Time.deltaTime at 0.04 s, so a long frame advances the game by at most one 25-fps
        // step.
        Time.maximumDeltaTime = 0.04f;
        
        // セーブデータ
        Singleton<SaveManager>.Instance.Load();
        NextStageNo = Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex;
        // -1 means no stage is recorded, so the inspector value stands.
        if (NextStageNo != -1)
        {
            StageNo = NextStageNo;
        }

        IsBonusStage = false;
        if (StageNo >= Define.BONUS_STAGE_INDEX)
        {
            IsBonusStage = true;
        }
        // Cycles the stage colour: stage 1 maps to colour 0, and with N colours, stage N + 1 wraps
        // back to colour 0.
        StageColor = (Define.StageColor)((StageNo - 1) % (int)Define.StageColor.Max);
        // 初期化
        Reset();
    }
    private void Start()
    {
        // Starts the state machine in Start, so the first Update runs UpdateCreateAnswer after
        // every Awake has finished.
        _Update = UpdateCreateAnswer;
    }
    private void Update()
    {
        _Update();
        // Re-checked every frame, so the hint button is clickable only while a rewarded video is
        // ready.
        _buttonHint.interactable = IronSourceManager.IsRewardedVideoReady();
    }
    private void LateUpdate()
    {
        // Cleared after the frame's Update calls, so the flag describes only changes made during
        // the current frame.
        IsChangedObject = false;
    }
    public void OnDestroy()
    {
        Destroy();
    }
    public void OnGUI()
    {
    }
    /// <summary>
    /// Rebuilds the stage from scratch. It drops the selection, picks the stage data, cancels any
    /// open parts panel, empties the occupancy list, then builds objects and the floor. SetObject
    /// must run before CreateStage, because building registers stage cells into _Object. The
    /// history push comes last so it records the freshly built state.
    /// </summary>
    public void Reset()
    {
        DestroyObject(Singleton<GameManager>.Instance._SelectingObject);
        Singleton<GameManager>.Instance._SelectingObject = null;

        // Parts選択初期化
        Singleton<GameManager>.Instance._IndexPartsList = -1;
        // Erasing初期化
        Singleton<GameManager>.Instance._IndexPartsList = -1;
        // Ball初期化
        _Ball = null;

        // ステージ
        if (Singleton<GameManager>.Instance.StageNo >= Define.BONUS_STAGE_INDEX)
        {
            // Bonus stages are offset, so StageNo == BONUS_STAGE_INDEX selects element 0 of
            // BonusStageData.Stage.
            Singleton<GameManager>.Instance._CurrentStage = Singleton<GameManager>.Instance.BonusStageData.Stage[Singleton<GameManager>.Instance.StageNo - Define.BONUS_STAGE_INDEX];
        }
        else
        {
            Singleton<GameManager>.Instance._CurrentStage = Singleton<GameManager>.Instance.StageData.Stage[Singleton<GameManager>.Instance.StageNo];
        }

        if (PartsPanelOperate.gameObject.activeSelf)
        {
            // Cancels any pending panel edit so it is not carried into the rebuilt stage.
            this.PartsPanelOperate.OnCancel();
        }

        // A null _GoalComp makes CreateGoal treat the next build as a first creation, which
        // registers the goal's dummy and switch cells into the freshly emptied list.
        _GoalComp = null;

        // 配置データ
        SetObject();
        // プレハブからステージObject作成
        CreateStage();
        // 床設定
        SetFloor();
        // 行動リセット
        Singleton<HistoryManager>.Instance.Push();
        // フラグ
        _IsStart = false;
    }
    void UpdateWait()
    {
    }
    /// <summary>
    /// First startup step. With no Hint, it hands straight to UpdateWaitAnswer, which performs the
    /// fade-in. Otherwise it forces a black screen (unless one is already faded out). Bonus stages
    /// then fade in, run the tutorial and idle. Normal stages load clear data and start the hint's
    /// answer work before moving on.
    /// </summary>
    void UpdateCreateAnswer()
    {
        if (Hint == null)
        {
            _Update = UpdateWaitAnswer;
            return;
        }

        if (Singleton<FadeManager>.Instance.GetFade() != FadeManager.Fade.FadeOut)
        {
            // A duration of 0 blacks the screen at once, so the building and hint work that
            // follows stays hidden.
            Singleton<FadeManager>.Instance.BlackOut(0,null);
        }

        if( IsBonusStage ) {
            // BGM
            Singleton<SoundManager>.Instance.PlayBgm( 0.5f );
            // フェード
            Singleton<FadeManager>.Instance.BlackIn( 0.5f, () =>
                { Singleton<TutorialManager>.Instance.Run(); } );

            _Update = UpdateWait;
        }
        else
        {
            ClearData.Load();
            Hint.OnStart();
            _Update  = UpdateWaitAnswer;
        }
    }
    /// <summary>
    /// Polled every frame. Without a Hint it fades in at once. With one, it waits until
    /// Hint.AnswerTex is non-null, then calls Reset so play starts on a freshly built stage. It
    /// plays BGM and fades in, and TutorialManager runs when the fade completes. Both branches move
    /// on to UpdateCheckTutorial.
    /// </summary>
    void UpdateWaitAnswer()
    {
        if( Hint == null ) {
            // BGM
            Singleton<SoundManager>.Instance.PlayBgm( 0.5f );
            // フェード
            Singleton<FadeManager>.Instance.BlackIn( 0.5f, () =>
                { Singleton<TutorialManager>.Instance.Run(); } );
           
            _Update = UpdateCheckTutorial;
        }
        else
        {
            // アンサーの解析が終わったら初期化
            if (Hint.AnswerTex != null)
            {
                // ステージ作成
                Reset();
                // BGM
                Singleton<SoundManager>.Instance.PlayBgm( 0.5f );
                // フェード
                Singleton<FadeManager>.Instance.BlackIn( 0.5f, () =>
                    { Singleton<TutorialManager>.Instance.Run(); } );

                _Update = UpdateCheckTutorial;
            }
        }
    }
    /// <summary>
    /// Runs once, and idle is the default next state. If StageNo appears in
    /// GIMMICK_TUTORIAL_STAGE_NO and that index has not been shown, it opens the tutorial, waits
    /// for it, and marks it shown in Config; this method does not call Save. It returns at the
    /// first matching entry whether or not anything was shown.
    /// </summary>
    void UpdateCheckTutorial()
    {
        _Update = UpdateWait;

        // ギミック説明チェック
        for (int i = 0; i < Define.GIMMICK_TUTORIAL_STAGE_NO.Length; i++)
        {
            if (Define.GIMMICK_TUTORIAL_STAGE_NO[i] == StageNo)
            {
                if (!Singleton<SaveManager>.Instance.Config.IsGimmickTutorial[i])
                {
                    // チュートリアル作成
                    GimmickTutorial.OnOpen(i);
                    _Update = UpdateWaitGimmickTutorial;
                    // セーブ
                    Singleton<SaveManager>.Instance.Config.IsGimmickTutorial[i] = true;
                }
                return;
            }
        }
    }
    void UpdateWaitGimmickTutorial()
    {
        // The tutorial counts as finished once its GameObject has been deactivated.
        if (!GimmickTutorial.gameObject.activeSelf)
        {
            _Update = UpdateWait;
        }
    }

    /// <summary>
    /// Rebuilds the stage-level objects. It copies the part stock into new PartsData entries (Dir
    /// keeps its Down default), destroys leftovers from an earlier build by name, and places the
    /// start on the left or right wall. It then adds stage blocks, tunnels, the goal and the ball,
    /// and creates the empty parents for placed parts plus the replace controller.
    /// </summary>
    void CreateStage()
    {
        var data = Singleton<GameManager>.Instance._CurrentStage;

        Singleton<GameManager>.Instance.PartsList = new List<PartsData>();
        foreach( var obj in Singleton<GameManager>.Instance._CurrentStage.Parts )
        {
            var param = new PartsData();
            param.num   = obj.num;
            param.parts = obj.parts;
            Singleton<GameManager>.Instance.PartsList.Add(param);
        }

        // 作成済みの情報
        GameObject go = GameObject.Find(Define.GO_NAME_BALL);
        // DestroyObject renames before destroying, so GameObject.Find calls later in this same
        // frame no longer match the old objects, even though Destroy takes effect only at the end
        // of the frame.
        DestroyObject(go);
        go = GameObject.Find(Define.GO_PATH_START_LEFT);
        DestroyObject(go);
        go = GameObject.Find(Define.GO_PATH_START_RIGHT);
        DestroyObject(go);
        go = GameObject.Find(Define.GO_PATH_GOAL);
        DestroyObject(go);
        go = GameObject.Find(Define.GO_NAME_PARTS_DUMMY);
        DestroyObject(go);
        go = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
        DestroyObject(go);


        // スタート設定
        GameObject prefabStart = (GameObject)Resources.Load(Define.PATH_PREFAB_START);
        // Start height is in half-block steps; for example, Start.y = 3 places the start at world
        // y 1.5.
        GameObject objStart = Instantiate(prefabStart, new Vector3(data.Start.x, data.Start.y * 0.5f, -0.1f), Quaternion.identity);
        objStart.name = Define.GO_NAME_START;
        var start = objStart.GetComponent<StartController>();
        if( start != null ) {
            start.Height = data.Start.y;
        }

        // スタート位置、向き
        if (data.Start.left)
        {
            // Removes the wall tile covering the start at index y / 2, plus index y / 2 + 1 when y
            // is odd. For example, y = 3 removes tiles 1 and 2, while y = 4 removes only tile 2.
            string path = string.Format(Define.GO_PATH_WALL_LEFT, data.Start.x, (data.Start.y / 2));
            GameObject obj = GameObject.Find(path);
            if (obj != null) DestroyObject(obj);
            // 奇数は１個前も
            if (data.Start.y % 2 == 1)
            {
                path = string.Format(Define.GO_PATH_WALL_LEFT, data.Start.x, (data.Start.y / 2 + 1));
                obj = GameObject.Find(path);
                if (obj != null) DestroyObject(obj);
            }
            obj = GameObject.Find(Define.GO_PATH_ROOT_WALL_LEFT);
            objStart.transform.SetParent(obj.transform, false);
            // Left-wall spawn: x + 0.5 along the wall, height y * 0.5, and 0.25 in front of the
            // wall root.
            _PosBall = obj.transform.position + new Vector3(data.Start.x + 0.5f, data.Start.y * 0.5f, 0.25f);
            _DirBall = Define.Direction.Down;
        }
        else
        {
            string path = string.Format(Define.GO_PATH_WALL_RIGHT, data.Start.x, (data.Start.y / 2));
            GameObject obj = GameObject.Find(path);
            if (obj != null) DestroyObject(obj);
            // 奇数は１個前も
            if (data.Start.y % 2 == 1)
            {
                path = string.Format(Define.GO_PATH_WALL_RIGHT, data.Start.x, (data.Start.y / 2 + 1));
                obj = GameObject.Find(path);
                if (obj != null) DestroyObject(obj);
            }
            obj = GameObject.Find(Define.GO_PATH_ROOT_WALL_RIGHT);
            objStart.transform.SetParent(obj.transform, false);
            // The right wall runs along z, so start x maps to z = -x - 0.5 relative to the wall
            // root, with 0.25 in front along x.
            _PosBall = obj.transform.position + new Vector3(0.25f, data.Start.y * 0.5f, -(data.Start.x) - 0.5f);
            _DirBall = Define.Direction.Left;
        }

        // Stage Object
        if (data.StageParts != null && data.StageParts.Length > 0)
        {
            CreateStageObject();
        }

        // Tunnel
        if( data.Tunnel != null && data.Tunnel.Length > 0 ) {
            CreateTunnel();
        }
        // Goal
        CreateGoal();
        // Ball作成
        CreateBall();
        // Parts
        var parts = new GameObject(Define.GO_NAME_PARTS_DUMMY);
        var fixedParts = new GameObject(Define.GO_NAME_PARTS_FIXED);
        // 入れ替え管理作成
        GameObject replace = (GameObject)Resources.Load(Define.PATH_PREFAB_REPLACE_CTRL);
        GameObject objReplace = Instantiate(replace, Vector3.zero, Quaternion.identity);
        objReplace.name = Define.GO_NAME_REPLACE_CONTROLLER;
        _Replace = objReplace.GetComponent<PartsReplaceControler>();
        _Replace.transform.parent = fixedParts.transform;
    }
    /// <summary>
    /// Fills Floor in one of two modes. In Insert mode the asset lists the tiles that exist;
    /// otherwise it lists holes. For example, a non-Insert asset with the single entry (2,3) leaves
    /// only Floor[2,3] as None. Afterwards, the floor GameObject of every hole is deleted.
    /// </summary>
    void SetFloor()
    {
        Singleton<GameManager>.Instance.Floor = new Define.Floor[Define.FLOOR_X, Define.FLOOR_Y];

        var stage = Singleton<GameManager>.Instance._CurrentStage;

        // 穴あけ
        if (stage.FloorSetMode != StageAsset.FloorSetMode.Insert)
        {
            // 穴あけ
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int x = 0; x < Define.FLOOR_X; x++)
                {
                    Singleton<GameManager>.Instance.Floor[x, y] = Define.Floor.Normal;
                }
            }
            foreach (var data in stage.Floor)
            {
                Singleton<GameManager>.Instance.Floor[data.x, data.y] = Define.Floor.None;
            }
        }
        // 行先を作る
        else
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int x = 0; x < Define.FLOOR_X; x++)
                {
                    Singleton<GameManager>.Instance.Floor[x, y] = Define.Floor.None;
                }
            }
            foreach (var data in stage.Floor)
            {
                Singleton<GameManager>.Instance.Floor[data.x, data.y] = Define.Floor.Normal;
            }
        }

        // Only a goal at ground level (h <= 0) writes Goal into the floor grid; a raised goal
        // stands on dummy cells instead.
        if (stage.Goal.h <= 0)
        {
            Singleton<GameManager>.Instance.Floor[stage.Goal.x, stage.Goal.y] = Define.Floor.Goal;
        }

        for (int y = 0; y < Define.FLOOR_Y; y++)
        {
            for (int x = 0; x < Define.FLOOR_X; x++)
            {
                // 穴ならゲームオブジェクトを削除
                if (Singleton<GameManager>.Instance.Floor[x, y] == Define.Floor.None)
                {
                    string path = string.Format(Define.GO_PATH_FLOOR, x, y);
                    GameObject obj = GameObject.Find(path);
                    if (obj != null) DestroyObject(obj);
                }
            }
        }
    }
    /// <summary>
    /// Spawns the ball at the position and direction CreateStage computed. Its logical cell lies
    /// just outside the grid: a left-wall start gives X = start x, Y = FLOOR_Y, H = start y. A
    /// right-wall start gives X = FLOOR_X and Y = FLOOR_Y - x - 1, so x = 0 puts it beside the last
    /// row.
    /// </summary>
    void CreateBall()
    {
        var data = Singleton<GameManager>.Instance._CurrentStage;

        // ボールパーツ
        GameObject prefabBall = (GameObject)Resources.Load(Define.PATH_PREFAB_BALL);
        GameObject objBall = Instantiate(prefabBall, _PosBall, Quaternion.identity);
        objBall.name = Define.GO_NAME_BALL;

        _Ball      = objBall.GetComponent<Ball>();
        _Ball.Dir  = _DirBall;

        if (data.Start.left)
        {
            _Ball.X = data.Start.x;
            _Ball.Y = Define.FLOOR_Y;
            _Ball.H = data.Start.y;
        }
        else
        {
            _Ball.X = Define.FLOOR_X;
            _Ball.Y = Define.FLOOR_Y - data.Start.x - 1;
            _Ball.H = data.Start.y;
        }
    }
    /// <summary>
    /// Called by CreateStage and RestartBall. It replaces the goal object and removes the floor
    /// tile under it. On the first creation after Reset, it registers the switch block cell (if
    /// any) and a dummy cell for each height from h - 1 down to 0. On later calls it re-registers
    /// only the switch block, because the dummies already sit in _Object.
    /// </summary>
    void CreateGoal()
    {
        var data = Singleton<GameManager>.Instance._CurrentStage;

        string parentPath = Define.GO_PATH_ROOT_FLOOR;
        bool isFirstCreate = ( _GoalComp == null );
        string path = string.Format( Define.GO_PATH_GOAL );
        GameObject goal = GameObject.Find( path );
        DestroyObject( goal );

        // ゴール
        Vector3 pos = new Vector3( data.Goal.x, data.Goal.h * 0.5f, data.Goal.y );
        GameObject prefabGoal = null;
        if (data.Goal.IsSwitch)
        {
            prefabGoal = (GameObject)Resources.Load(Define.PATH_PREFAB_STAGE_SWITCH_GOAL);
        }
        else
        {
            prefabGoal = (GameObject)Resources.Load(Define.PATH_PREFAB_GOAL);
        }
        GameObject parent = GameObject.Find( parentPath );
        path = string.Format( Define.GO_PATH_FLOOR, data.Goal.x, data.Goal.y );
        GameObject obj = GameObject.Find( path );
        if( obj != null ) {
            DestroyObject( obj );
        }
        GameObject objGoal = Instantiate( prefabGoal, pos, Quaternion.identity );
        objGoal.name = "goal";
        objGoal.transform.SetParent( parent.transform, false );
        _GoalComp          = objGoal.GetComponent<PartsGoal>();
        _GoalComp.Set(data.Goal.x, data.Goal.y, data.Goal.h);

        // Forces the goal's registered type to Goal regardless of what Set assigned.
        _GoalComp.SetData.Parts = Define.Parts.Goal;

        // Checkの時は除外
        if (isFirstCreate)
        {
            if (data.Goal.IsSwitch)
            {
                var switchBlock = objGoal.GetComponent<PartsSwitchBlock>();
                switchBlock.Set(data.Goal.x, data.Goal.y, data.Goal.h);
                switchBlock.SetData.IsStageObject = true;
                AddObject(switchBlock.SetData);
            }

            parentPath = Define.GO_NAME_STAGE + "/" + Define.GO_NAME_GOAL_DUMMY;
            GameObject parentDummy = GameObject.Find(parentPath);
            DestroyObject(parentDummy);

            parent = GameObject.Find(Define.GO_NAME_STAGE);
            parentDummy = new GameObject();
            parentDummy.name = Define.GO_NAME_GOAL_DUMMY;
            parentDummy.transform.parent = parent.transform;

            GameObject prefabGoalDummy = (GameObject)Resources.Load(Define.PATH_PREFAB_GOAL_DUMMY);
            // For example, Goal.h = 2 creates dummies at hh = 1 and hh = 0, at world y 0.5 and 0,
            // each marked as an occupied stage cell.
            for (int hh = data.Goal.h - 1; hh >= 0; hh--)
            {
                GameObject objGoalDummy = Instantiate(prefabGoalDummy, new Vector3(pos.x, hh * 0.5f, pos.z), Quaternion.identity);
                objGoalDummy.transform.parent = parentDummy.transform;
                var goalDummy = objGoalDummy.GetComponent<PartsGoalDummy>();
                goalDummy.Set(data.Goal.x, data.Goal.y, hh);
                goalDummy.SetData.Parts = Define.Parts.Goal;

                goalDummy.SetData.IsDummy = true;
                goalDummy.SetData.IsStageObject = true;
                AddObject(goalDummy.SetData);
            }
        }
        else
        {
            if (data.Goal.IsSwitch)
            {
                var switchBlock = _GoalComp.GetComponent<PartsSwitchBlock>();
                if (switchBlock)
                {
                    // Destroy is deferred, so the previous goal object's component can still be
                    // read here. Its old entry is removed first, because AddObject rejects a
                    // second entry at the same cell.
                    RemoveObject(goal.GetComponent<PartsSwitchBlock>().SetData);
                    switchBlock.Set(data.Goal.x, data.Goal.y, data.Goal.h);
                    switchBlock.SetData.IsStageObject = true;
                    AddObject(switchBlock.SetData);
                }
            }
        }

        // アニメ
        Transform gate = objGoal.transform.Find( "gate" );
        if( gate != null ) {
            _GoalAnimation = gate.GetComponent<Animation>();
            // Stages with tunnels start with the gate shut; SetTunnelPos opens it once every
            // tunnel is lit.
            if( data.Tunnel.Length > 0 ) {
                EnableGoal( false );
            } else {
                EnableGoal( true );
            }
        }
    }
    /// <summary>
    /// Builds the tunnels once, choosing the prefab by id 0 versus any other id. Wall tiles are
    /// removed the same way as for the start. Each tunnel's material is dimmed and its TunnelData
    /// stored at the same index as its stage.Tunnel entry, with Flag false until the ball passes
    /// through.
    /// </summary>
    void CreateTunnel()
    {
        if (_Tunnel != null)
        {
            return;
        }

        var data = Singleton<GameManager>.Instance._CurrentStage;

        // トンネル
        GameObject prefabTunnel0 = (GameObject)Resources.Load(Define.PATH_PREFAB_TUNNEL0);
        GameObject prefabTunnel1 = (GameObject)Resources.Load(Define.PATH_PREFAB_TUNNEL1);

        _Tunnel = new TunnelData[data.Tunnel.Length];
        var index = 0;

        foreach (var tunnelData in data.Tunnel)
        {
            // トンネルパーツ
            GameObject tunnel = null;
            if (tunnelData.id == 0)
            {
                tunnel = Instantiate(prefabTunnel0, new Vector3(tunnelData.x, tunnelData.y * 0.5f, 0.0f), Quaternion.identity);
                tunnel.name = Define.GO_NAME_PARTS_TUNNEL0;
            }
            else
            {
                tunnel = Instantiate(prefabTunnel1, new Vector3(tunnelData.x, tunnelData.y * 0.5f, 0.0f), Quaternion.identity);
                tunnel.name = Define.GO_NAME_PARTS_TUNNEL1;
            }
            if (tunnelData.left)
            {
                string path = string.Format(Define.GO_PATH_WALL_LEFT, tunnelData.x, (tunnelData.y / 2));
                GameObject obj = GameObject.Find(path);
                if (obj != null) DestroyObject(obj);
                // 奇数は１個前も
                if (tunnelData.y % 2 == 1)
                {
                    path = string.Format(Define.GO_PATH_WALL_LEFT, tunnelData.x, (tunnelData.y / 2 + 1));
                    obj = GameObject.Find(path);
                    if (obj != null) DestroyObject(obj);
                }
                obj = GameObject.Find(Define.GO_PATH_ROOT_WALL_LEFT);
                tunnel.transform.SetParent(obj.transform, false);
            }
            else
            {
                string path = string.Format(Define.GO_PATH_WALL_RIGHT, tunnelData.x, (tunnelData.y / 2));
                GameObject obj = GameObject.Find(path);
                if (obj != null) DestroyObject(obj);
                // 奇数は１個前も
                if (tunnelData.y % 2 == 1)
                {
                    path = string.Format(Define.GO_PATH_WALL_RIGHT, tunnelData.x, (tunnelData.y / 2 + 1));
                    obj = GameObject.Find(path);
                    if (obj != null) DestroyObject(obj);
                }
                obj = GameObject.Find(Define.GO_PATH_ROOT_WALL_RIGHT);
                tunnel.transform.SetParent(obj.transform, false);
            }
            // Relies on the prefab hierarchy: the coloured renderer sits three child levels below
            // the tunnel root.
            Transform child = tunnel.transform.GetChild(0).GetChild(0).GetChild(0);
            Renderer rend = child.GetComponent<Renderer>();
            _Tunnel[index] = new TunnelData();
            // Renderer.material returns this renderer's own material instance, so dimming one
            // tunnel leaves others that share the asset untouched.
            _Tunnel[index].Mat = rend.material;
            _Tunnel[index].BaseColor = rend.material.color;
            // Color * float scales all four channels, so a base of (1, 0.4, 0.2, 1) becomes (0.5,
            // 0.2, 0.1, 0.5), alpha included.
            rend.material.color = _Tunnel[index].BaseColor * 0.5f;
            rend.material.EnableKeyword("_EMISSION");
            rend.material.SetColor("_EmissionColor", _Tunnel[index].BaseColor * 0.1f);
            _Tunnel[index].Id = tunnelData.id;
            index++;

            var start = tunnel.GetComponent<StartController>();
            if( start != null ) {
                start.Height = tunnelData.y;
            }
        }
    }

    /// <summary>
    /// Recreates the Set container under the stage root and builds every stage part. Entries whose
    /// xx, yy and hh are all negative are single cells. Otherwise it fills an inclusive box with
    /// height stepping by 2. For example, x 1..2, y 0..0, h 0..2 yields the cells (1,0,0), (1,0,2),
    /// (2,0,0) and (2,0,2).
    /// </summary>
    void CreateStageObject()
    {
        var data = Singleton<GameManager>.Instance._CurrentStage;

        if ( data.StageParts == null || data.StageParts.Length <= 0 )
        {
            return;
        }

        GameObject go = GameObject.Find(Define.GO_NAME_STAGE);

        GameObject fixedStage = GameObject.Find(Define.GO_NAME_STAGE + "/" + Define.GO_NAME_SET);
        DestroyObject(fixedStage);

        GameObject stage = new GameObject();
        stage.name = Define.GO_NAME_SET;
        stage.transform.parent = go.transform;

        foreach (var stageData in data.StageParts)
        {
            if (stageData.xx < 0 && stageData.yy < 0 && stageData.hh < 0)
            {
                CreateStageObjectSub(stageData.x, stageData.y, stageData.h, stageData.Parts, stage);
            }
            else
            {
                // If only some range ends are negative, or an end is below its start, the matching
                // loop runs zero times and nothing is built for that entry.
                for (int x = stageData.x; x <= stageData.xx; x++)
                {
                    for (int y = stageData.y; y <= stageData.yy; y++)
                    {
                        for (int hh = stageData.h; hh <= stageData.hh; hh += 2)
                        {
                            CreateStageObjectSub(x, y, hh, stageData.Parts, stage);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only Block and Switch have prefabs; any other part leaves prefab null and nothing is built.
    /// A switch is registered as a Block, which adds a dummy at h + 1, while realParts remembers it
    /// was a switch. For a switch, the floor tile is then removed and every height below h is
    /// filled with dummy cells pointing at the same object.
    /// </summary>
    void CreateStageObjectSub(int x, int y, int h, Define.Parts parts, GameObject stage)
    {
        GameObject prefab = null;

        var realParts = parts;
        switch (parts)
        {
            case Define.Parts.Block:
                prefab = (GameObject)Resources.Load(Define.PATH_PREFAB_STAGE_BLOCK);
                break;
            case Define.Parts.Switch:
                prefab = (GameObject)Resources.Load(Define.PATH_PREFAB_STAGE_SWITCH);
                parts = Define.Parts.Block;
                break;
        }
        
        if (prefab != null)
        {
            // 指定位置の下をdummyで満たす
            GameObject obj = Instantiate(prefab, new Vector3(x, h * 0.5f, y), Quaternion.identity);
            if (obj != null)
            {
                // 型取得
                PartsBase comp = obj.GetComponent<PartsBase>();
                if (comp != null)
                {
                    comp.Set(x, y, h);
                    comp.SetData.Parts = parts;
                    comp.SetData.IsStageObject = true;
                    AddObject(comp.SetData);
                }
                obj.transform.parent = stage.transform;
            }


            if( realParts == Define.Parts.Switch ) {
                // 床削除
                string path = string.Format(Define.GO_PATH_FLOOR, x, y);
                GameObject floor = GameObject.Find(path);
                if (floor != null) DestroyObject(floor);
                for (int hh = h - 1; hh >= 0; hh--)
                {
                    // Added directly to the list, so these entries skip AddObject's duplicate
                    // check and do not set IsChangedObject. They keep Parts as Block with the
                    // switch object attached, which is what ResetSwitchBlock looks for.
                    var s = new SetData(x,y,hh,parts,Define.Direction.Down);
                    s.Object = obj;
                    s.IsStageObject = true;
                    s.IsDummy       = true;
                    Singleton<GameManager>.Instance._Object.Add(s);
                }
            }
        }
    }
    void SetObject()
    {
        Singleton<GameManager>.Instance._Object = new List<SetData>();
    }
    /// <summary>
    /// Does nothing when the stock entry has no placements left. Otherwise it makes a new empty
    /// selection object under the dummy parent and adds the checker for the part type; Dash maps to
    /// the conveyor checker, and an unlisted part gets no checker. The entry's direction resets to
    /// Down, and the callbacks adjust this same PartsData. The direction is read at call time, so
    /// later changes to obj.Dir take effect.
    /// </summary>
    void CreateCheckPartsObject( PartsData obj )
    {
        if( obj.num <= 0 ) {
            return;
        }

        GameObject parent = GameObject.Find( Define.GO_NAME_PARTS_DUMMY );
        GameObject partsObject = new GameObject();
        DestroyObject( Singleton<GameManager>.Instance._SelectingObject );
        Singleton<GameManager>.Instance._SelectingObject = partsObject;
        partsObject.transform.parent = parent.transform;

        CheckPartsBase check = null;
        switch( obj.parts ) {
        case Define.Parts.HalfSlope:
            check = partsObject.AddComponent<CheckPartsHalfSlope>();
            break;
        case Define.Parts.HalfBlock:
            check = partsObject.AddComponent<CheckPartsHalfBlock>();
            break;
        case Define.Parts.Arrow:
            check = partsObject.AddComponent<CheckPartsArrow>();
            break;
        case Define.Parts.Slope:
            check = partsObject.AddComponent<CheckPartsSlope>();
            break;
        case Define.Parts.Block:
            check = partsObject.AddComponent<CheckPartsBlock>();
            break;
        case Define.Parts.Elevator:
            check = partsObject.AddComponent<CheckPartsElevator>();
            break;
        case Define.Parts.Dash:
            check = partsObject.AddComponent<CheckPartsConveyor>();
            break;
        case Define.Parts.LightBlock:
            check = partsObject.AddComponent<CheckPartsLightBlock>();
            break;
        case Define.Parts.Bridge:
            check = partsObject.AddComponent<CheckPartsBridge>();
            break;
        case Define.Parts.Switch:
            check = partsObject.AddComponent<CheckPartsSwitch>();
            break;
        }
        if( check != null ) {
            obj.Dir = Define.Direction.Down;
            check.OnPutObject = () => { obj.num--; };
            check.OnEraseObject = () => { obj.num++; };
            check.OnGetDirection = () => { return obj.Dir; };
        }
        
        EnableReplace = true;
    }
    /// <summary>
    /// Prepares a checker for moving an already placed part. The caller supplies the direction
    /// getter and the placement test. The selection index points at the stock entry for that part
    /// type, and the put and erase callbacks adjust that entry. PartsList must contain the type,
    /// because First throws InvalidOperationException when nothing matches. EnableReplace is left
    /// unchanged.
    /// </summary>
    public void ReplaceCheckPartsObject( PartsBase parts, Func<Define.Direction> onGetDirection, Func<int,int,int,bool> checkEnableSet )
    {
        GameObject parent = GameObject.Find( Define.GO_NAME_PARTS_DUMMY );
        GameObject partsObject = new GameObject();
        DestroyObject( Singleton<GameManager>.Instance._SelectingObject );
        Singleton<GameManager>.Instance._SelectingObject = partsObject;
        partsObject.transform.parent = parent.transform;

        CheckPartsBase check = null;
        switch( parts.GetParts ) {
        case Define.Parts.HalfSlope:
            check = partsObject.AddComponent<CheckPartsHalfSlope>();
            break;
        case Define.Parts.HalfBlock:
            check = partsObject.AddComponent<CheckPartsHalfBlock>();
            break;
        case Define.Parts.Arrow:
            check = partsObject.AddComponent<CheckPartsArrow>();
            break;
        case Define.Parts.Slope:
            check = partsObject.AddComponent<CheckPartsSlope>();
            break;
        case Define.Parts.Block:
            check = partsObject.AddComponent<CheckPartsBlock>();
            break;
        case Define.Parts.Elevator:
            check = partsObject.AddComponent<CheckPartsElevator>();
            break;
        case Define.Parts.Dash:
            check = partsObject.AddComponent<CheckPartsConveyor>();
            break;
        case Define.Parts.LightBlock:
            check = partsObject.AddComponent<CheckPartsLightBlock>();
            break;
        case Define.Parts.Bridge:
            check = partsObject.AddComponent<CheckPartsBridge>();
            break;
        case Define.Parts.Switch:
            check = partsObject.AddComponent<CheckPartsSwitch>();
            break;
        }
        if( check != null ) {
            check.OnGetDirection = () => { return onGetDirection(); };
            check.CheckEnableSet = checkEnableSet;

            var q  = Singleton<GameManager>.Instance.PartsList.Where( (q2) => { return q2.parts == parts.GetParts; } );
            var obj = q.First();
            if( obj != null ) {
                Singleton<GameManager>.Instance._IndexPartsList = Singleton<GameManager>.Instance.PartsList.IndexOf( obj );
                check.OnPutObject = () => { obj.num--; };
                check.OnEraseObject = () => { obj.num++; };
            }
        }
    }
    /// <param name="data">追加物体</param>
    public void AddObject( SetData data )
    {
        // すでに設置されていないか
        if( IsSetObject( data.x, data.y, data.h ) == true ) {
            // Duplicate cells are rejected with an error and nothing is added, so a cell must be
            // removed before it can be re-registered.
            Debug.LogError( "GameManager.SetObject() 既におかれています" );
            return;
        }

        Singleton<GameManager>.Instance._Object.Add( data );
        IsChangedObject = true;

        // 坂道、標高アップは上にダミーを設置
        switch( data.Parts ) {
        // These parts span two height steps, so a dummy copy at h + 1 shares the Object, direction
        // and stage flag. For example, a block at h = 2 occupies cells 2 and 3.
        case Define.Parts.Slope:
        case Define.Parts.Block:
        case Define.Parts.Elevator:
            var setData = new SetData( data.x, data.y, data.h+1, data.Parts, data.Dir );
            setData.Object = data.Object;
            setData.IsStageObject = data.IsStageObject;
            setData.IsDummy = true;
            Singleton<GameManager>.Instance._Object.Add( setData );
            break;
        }
    }
    /// <summary>
    /// Removes the first entry at the cell, destroys its GameObject and returns true. Returns false
    /// when the cell is empty.
    /// </summary>
    public bool RemoveObject( int x, int y, int h )
    {
        bool remove = false;

        // Where is lazy, so Count and First each re-scan the list.
        var data = Singleton<GameManager>.Instance._Object.Where( (q) => { return q.x == x && q.y == y && q.h == h; } );
        if( data != null && data.Count() > 0 )
        {
            var set = data.First();
            DestroyObject( set.Object );
            set.Object = null;
            Singleton<GameManager>.Instance._Object.Remove(set);
            remove = true;
            IsChangedObject = true;
        }
        return remove;
    }
    /// <summary>
    /// Removes the entry by reference without destroying its GameObject.
    /// </summary>
    public void RemoveObject( SetData set )
    {
        Singleton<GameManager>.Instance._Object.Remove( set );
        IsChangedObject = true;
    }
    /// <summary>
    /// Any entry counts as occupied, dummies included.
    /// </summary>
    public bool IsSetObject( int x, int y, int h )
    {
        var data = Singleton<GameManager>.Instance._Object.Where((q) => { return q.x == x && q.y == y && q.h == h; });
        if( data != null && data.Count() > 0 )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the part at the cell, or None when it is empty; dummy cells report the part type of
    /// the piece they belong to.
    /// </summary>
    public Define.Parts GetPartsFromSetObject( int x, int y, int h )
    {
        var data = Singleton<GameManager>.Instance._Object.Where((q) => { return q.x == x && q.y == y && q.h == h; });
        if( data != null && data.Count() > 0 )
        {
            return data.First().Parts;
        }
        return Define.Parts.None;
    }
    /// <summary>
    /// Returns the first SetData at the cell, or null when the cell is empty.
    /// </summary>
    public SetData GetParts( int x, int y, int h )
    {
        var data = Singleton<GameManager>.Instance._Object.Where((q) => { return q.x == x && q.y == y && q.h == h; });
        if( data != null && data.Count() > 0 )
        {
            return data.First();
        }
        return null;
    }
    /// <summary>
    /// The goal's own cell returns the goal only while it is open. For a switch goal, the switch
    /// block's registered cell also returns the goal, whatever the gate state.
    /// </summary>
    public PartsGoal GetGoal( int x, int y, int h ) {
        var stage = Singleton<GameManager>.Instance._CurrentStage;
        if( stage.Goal.x == x && stage.Goal.y == y && stage.Goal.h == h && _OpenedGoal ) {
            return _GoalComp;
        }
        if (stage.Goal.IsSwitch)
        {
            var switchBlock = _GoalComp.GetComponent<PartsSwitchBlock>();
            if ( switchBlock!=null && switchBlock.SetData!=null && (x == switchBlock.SetData.x && y == switchBlock.SetData.y && h == switchBlock.SetData.h))
            {
                return _GoalComp;
            }
        }
        return null;
    }
    /// <summary>
    /// Coordinates outside the grid are caught and reported as no floor, so a ball stepping off the
    /// edge sees a hole.
    /// </summary>
    public bool IsFloor( int x, int y )
    {
        try
        {
            return ( Singleton<GameManager>.Instance.Floor[x,y] != Define.Floor.None );
        }
        catch( IndexOutOfRangeException )
        {
            return false;
        }
    }
    /// <summary>
    /// Maps a ball cell to a tunnel index, or -1 if none. It uses the same outside-the-grid
    /// convention as CreateBall: left-wall tunnels sit at y = FLOOR_Y with h = tunnel y, and
    /// right-wall tunnels at x = FLOOR_X with y = FLOOR_Y - tunnel.x - 1.
    /// </summary>
    public int IsTunnel( int x, int y, int h )
    {
        int index = -1;
        int i     = 0;
        var stage = Singleton<GameManager>.Instance._CurrentStage;
        foreach( var data in stage.Tunnel ) {
            if( data.left ) {
                if( data.x == x && Define.FLOOR_Y == y && data.y == h ) {
                    index = i;
                    break;
                }
            } else {
                if( x == Define.FLOOR_X && data.x == ( Define.FLOOR_Y - y - 1 ) && data.y == h ) {
                    index = i;
                    break;
                }
            }
            i++;
        }
        return index;
    }
    /// <summary>
    /// Teleports the ball to the first other tunnel (compared by reference) that shares the entry
    /// tunnel's id. It places the ball one unit outside the wall and lights every TunnelData with
    /// that id. If the gate is shut, it opens once every flag is set. For example, with pairs 0 and
    /// 1, passing through pair 0 alone leaves pair 1 dark, so the goal stays closed.
    /// </summary>
    public void SetTunnelPos(int index, Ball ball)
    {
        var stage = Singleton<GameManager>.Instance._CurrentStage;
        var tunnel = stage.Tunnel[index];

        foreach( var data in stage.Tunnel )
        {
            if( tunnel.id == data.id && tunnel != data )
            {
                if( data.left ) {
                    ball.X = data.x;
                    ball.Y = Define.FLOOR_Y;
                    // Setting NextH together with H keeps the ball from carrying a height change
                    // from the entry tunnel to the exit.
                    ball.H = ball.NextH = data.y;
                    ball.transform.position = new Vector3(data.x+0.5f, data.y * 0.5f, Define.FLOOR_Y + 1);
                    ball.Dir = Define.Direction.Down;
                } else {
                    ball.X = Define.FLOOR_X;
                    ball.Y = Define.FLOOR_Y - data.x - 1;
                    ball.H = ball.NextH = data.y;
                    ball.transform.position = new Vector3(Define.FLOOR_X+1, data.y * 0.5f, ball.Y + 0.5f);
                    ball.Dir = Define.Direction.Left;
                }
                foreach( var tunnel2 in _Tunnel ) {
                    if( tunnel2.Id == tunnel.id ) {
                        if( tunnel2.Flag == false ) {
                            tunnel2.Flag = true;
                            tunnel2.Mat.color = tunnel2.BaseColor;
                            tunnel2.Mat.SetColor("_EmissionColor", tunnel2.BaseColor);
                        }
                    }
                }
                break;
            }
        }

        if( _OpenedGoal == false ) {
            bool closed = false;
            foreach( var tunnel3 in _Tunnel ) {
                if( tunnel3.Flag == false ) {
                    closed = true;
                    break;
                }
            }
            if( closed == false ) {
                _GoalAnimation.Play();
                _OpenedGoal = true;
            
                CreateGoalLoopEffect();
            }
        }
    }
    /// <summary>
    /// Finds the same partner tunnel as SetTunnelPos without moving anything. The outputs stay 0
    /// and false when no partner exists.
    /// </summary>
    public void GetTunnelPos(int index, out int x, out int y, out int h, out bool left)
    {
        var stage = Singleton<GameManager>.Instance._CurrentStage;
        var tunnel = stage.Tunnel[index];

        x = y = h = 0;
        left = false;

        foreach (var data in stage.Tunnel)
        {
            if (tunnel.id == data.id && tunnel != data)
            {
                if (data.left)
                {
                    x = data.x;
                    y = Define.FLOOR_Y;
                    h = data.y;
                    left = true;
                }
                else
                {
                    x = Define.FLOOR_X;
                    y = Define.FLOOR_Y - data.x - 1;
                    h = data.y;
                    left = false;
                }
                break;
            }
        }
    }
    /// <summary>
    /// true opens the goal by hiding the gate child; false shows the gate and closes it.
    /// </summary>
    void EnableGoal( bool flag ) {
        if (flag)
        {
            CreateGoalLoopEffect();
        }
        _OpenedGoal = flag;
        Transform gate = _GoalComp.transform.Find( "gate" );
        gate.gameObject.SetActive( !flag );
    }
    /// <summary>
    /// Returns each tunnel to its unlit state, using the same half-colour and one-tenth emission
    /// factors as CreateTunnel.
    /// </summary>
    void ResetTunnel() {
        if( _Tunnel == null ) {
            return;
        }
        foreach( var tunnel in _Tunnel ) {
            tunnel.Flag = false;
            tunnel.Mat.color = tunnel.BaseColor * 0.5f;
            tunnel.Mat.SetColor( "_EmissionColor", tunnel.BaseColor * 0.1f );
        }
    }

    /// <summary>
    /// Scans every column over heights -STAGE_H to STAGE_H - 1. In each column it stops at the
    /// first stage Block, so only the lowest one is restarted. The dummy cells below a switch are
    /// registered as stage Blocks carrying the switch object, so the scan reaches the switch
    /// through its bottom dummy.
    /// </summary>
    void ResetSwitchBlock()
    {
        for (int x = 0; x < Define.FLOOR_X; x++)
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int h = -Define.STAGE_H; h < Define.STAGE_H; h++)
                {
                    var data = Singleton<GameManager>.Instance.GetParts(x, y, h);
                    if (data == null)
                    { continue; }

                    if (data.Parts == Define.Parts.Block && data.IsStageObject )
                    {
                        var switchBlock = data.Object.GetComponent<PartsSwitchBlock>();
                        if (switchBlock != null)
                        {
                            switchBlock.Restart();
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeat calls are ignored while the ball runs. Any open panel edit is committed first, and
    /// the running flag is set only when a ball exists.
    /// </summary>
    public void StartBall()
    {
        if (_IsStart)
        {
            return;
        }

        if (PartsPanelOperate.gameObject.activeSelf)
        {
            this.PartsPanelOperate.OnDecide();
        }
            

        if (_Ball != null)
        {
            _IsStart = true;
            _Ball.StartBall();
        }
    }
    /// <summary>
    /// Puts the game into erase mode by creating the delete controller as the selection. The
    /// replace controller is disabled meanwhile. The previous selection is not destroyed here;
    /// OnDelete does that before calling.
    /// </summary>
    void Erase()
    {
        GameObject fixedParts = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
        if (fixedParts != null)
        {
            EnableReplace = false;
            GameObject erasing = (GameObject)Resources.Load(Define.PATH_PREFAB_DELETE_CTRL);
            Singleton<GameManager>.Instance._SelectingObject = Instantiate(erasing, Vector3.zero, Quaternion.identity);
            Singleton<GameManager>.Instance._SelectingObject.name = Define.GO_NAME_DELETE_CONTROLLER;
            Singleton<GameManager>.Instance._SelectingObject.transform.parent = fixedParts.transform;
        }
    }
    /// <summary>
    /// Respawns the ball and resets gimmicks while keeping placed parts in _Object. Each direct
    /// child of the fixed parent that has a PartsBase gets Reset and then Restart. CreateGoal then
    /// takes its non-first path because _GoalComp is already set, followed by the tunnel and switch
    /// resets.
    /// </summary>
    public void RestartBall()
    {
        DestroyObject(_Ball.gameObject);
        CreateBall();

        // ギミックリセット
        GameObject parent = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject obj = parent.transform.GetChild(i).gameObject;
            var comp = obj.GetComponent<PartsBase>();
            if (comp != null)
            {
                comp.Reset();
                comp.Restart();
            }
        }

        CreateGoal();
        ResetTunnel();
        ResetSwitchBlock();

        EnableReplace = true;
        _IsStart      = false;
    }
    /// <summary>
    /// Renames the object before Destroy, which acts only at the end of the frame, so name lookups
    /// later in the same frame skip it.
    /// </summary>
    void DestroyObject(GameObject obj)
    {
        if (obj != null)
        {
            obj.name = obj.name + "_delete";
            Destroy(obj);
        }
    }
    /// <summary>
    /// After fade-out it logs the clear for the recorded index and advances the stage, wrapping
    /// past MAX_STAGE back to 1. It saves the number and reloads Game, where Awake picks it up.
    /// </summary>
    public  void NextStage()
    {
        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
        Singleton<SoundManager>.Instance.StopBgm(0.5f);
        Singleton<FadeManager>.Instance.BlackOut(0.5f, () =>
        {
            IgaworksInitManager.LogEventClearStage(Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex);
            NextStageNo = StageNo + 1;
            if (NextStageNo > Define.MAX_STAGE)
            {
                NextStageNo = 1;
            }
            Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex = NextStageNo;
            Singleton<SaveManager>.Instance.Save();

            SceneManager.LoadScene("Game");
        });
    }
	public void PrevStage()
    {
        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
        Singleton<SoundManager>.Instance.StopBgm(0.5f);
        Singleton<FadeManager>.Instance.BlackOut(0.5f, () =>
        {
            // Stage 1 wraps to MAX_STAGE.
            NextStageNo = StageNo - 1;
            if (NextStageNo <= 0)
            {
                NextStageNo = Define.MAX_STAGE;
            }
            Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex = NextStageNo;
            Singleton<SaveManager>.Instance.Save();

            SceneManager.LoadScene("Game");
        });
    }
    void Jump()
    {
        Singleton<SoundManager>.Instance.StopBgm(0.5f);
        Singleton<FadeManager>.Instance.BlackOut(0.5f, () =>
        {
            // Reloads the scene on the current StageNo, so a value changed in the inspector takes
            // effect.
            NextStageNo = StageNo;
            Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex = NextStageNo;
            Singleton<SaveManager>.Instance.Save();

            SceneManager.LoadScene("Game");
        });
    }

    /// <summary>
    /// 強制的に使用数をインクリメント
    /// </summary>
    public void AddObjectForce( PartsBase comp)
    {
        // Registers a part placed outside the checker flow. It takes one from the first stock
        // entry of that type and hooks erase to give it back. Nothing is registered if no entry
        // matches.
        foreach( PartsData parts in Singleton<GameManager>.Instance.PartsList ) {
            if( parts.parts == comp.SetData.Parts ) {
                parts.num--;
                comp.OnEraseObject = () => { parts.num++; };
                AddObject( comp.SetData );
                break;
            }
        }
    }
    void CreateGoalLoopEffect() {
    }

    /// <summary>
    /// Outputs 0 when the part is not in the stock.
    /// </summary>
    public void GetPartsInfo( Define.Parts parts, out int num ) {
        num = 0;
        foreach( var obj in Singleton<GameManager>.Instance.PartsList ) {
            if( obj.parts == parts ) {
                num = obj.num;
                break;
            }
        }
    }
    /// <summary>
    /// Tapping the part already selected does nothing. Otherwise a new checker is made and the
    /// index is set even when the stock count is 0, in which case no checker object is created. The
    /// part must exist in PartsList for First to succeed.
    /// </summary>
    public void OnPartsPanel( Define.Parts parts ) {
        var q  = Singleton<GameManager>.Instance.PartsList.Where( (q2) => { return q2.parts == parts; } );
        var obj = q.First();
        if( Singleton<GameManager>.Instance._IndexPartsList == Singleton<GameManager>.Instance.PartsList.IndexOf( obj ) ) {
        } else {
            CreateCheckPartsObject( obj );
            Singleton<GameManager>.Instance._IndexPartsList = Singleton<GameManager>.Instance.PartsList.IndexOf( obj );
        }
    }
    /// <returns>true : 選択中 false : 選択していない</returns>
    public bool IsSelectingParts( Define.Parts parts ) {
        if( Singleton<GameManager>.Instance._IndexPartsList < 0 ) {
            // 選択していない
            return false;
        }
        // The index is non-negative here, so it is expected to lie within PartsList.
        var obj = Singleton<GameManager>.Instance.PartsList[Singleton<GameManager>.Instance._IndexPartsList];
        return ( obj.parts == parts );
    }
    public void DisableSelectingParts() {
        Singleton<GameManager>.Instance._IndexPartsList = -1;
        DestroyObject( Singleton<GameManager>.Instance._SelectingObject );
    }
    /// <summary>
    /// チュートリアルで処理を何もしていないときに表示を復帰するための関数
    /// </summary>
    public void UpdatePartsPanel( Define.Parts parts ) {
        // Recreates the checker when the index still names this part but the selection object is
        // gone.
        if(  
            Singleton<GameManager>.Instance._IndexPartsList >= 0 &&
            Singleton<GameManager>.Instance.PartsList[Singleton<GameManager>.Instance._IndexPartsList].parts == parts &&
            Singleton<GameManager>.Instance._SelectingObject == null ) {

            CreateCheckPartsObject( Singleton<GameManager>.Instance.PartsList[Singleton<GameManager>.Instance._IndexPartsList] );
        }
    }
    /// <summary>
    /// Start button handler. It proceeds only while FadeManager.IsTransition is true and
    /// IsEnableButton holds. During a tutorial it never starts the ball; it only marks the action
    /// done when the tutorial is waiting for the Start tap. Otherwise it clears the selection and
    /// starts the ball.
    /// </summary>
    public void OnStart()
    {
        if ( Singleton<FadeManager>.Instance.IsTransition == false )
        { return; }
        if ( !Singleton<GameManager>.Instance.IsEnableButton )
        { return; }

        if ( Singleton<TutorialManager>.Instance.IsTutorial )
        {
            if(
                Singleton<TutorialManager>.Instance.CurrentCmd == TutorialCommand.Cmd.TapButton &&
                (TutorialCommand.Button)Singleton<TutorialManager>.Instance.CurrentParam == TutorialCommand.Button.Start)
            {
                Singleton<TutorialManager>.Instance.IsEndAction = true;
            }
            return;
        }

        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);

        DestroyObject( Singleton<GameManager>.Instance._SelectingObject );
        Singleton<GameManager>.Instance._SelectingObject = null;
        Singleton<GameManager>.Instance._IndexPartsList  = -1;

        StartBall();
    }
    /// <summary>
    /// Toggles erase mode. If the current selection is the delete controller (found by path), it is
    /// removed and the replace controller re-enabled. Otherwise any selection is cleared and Erase
    /// creates a new delete controller.
    /// </summary>
    public void OnDelete() {
        bool isSwitch = false;
        if( Singleton<GameManager>.Instance._SelectingObject != null ) {
            GameObject objTrash = GameObject.Find( Define.GO_PATH_DELETE_CTRL );
            if( Singleton<GameManager>.Instance._SelectingObject == objTrash ) {
                isSwitch = true;
                if( _Replace != null ) {
                    _Replace.enabled = true;
                }
            }
        }

        DestroyObject( Singleton<GameManager>.Instance._SelectingObject );
        Singleton<GameManager>.Instance._SelectingObject = null;
        Singleton<GameManager>.Instance._IndexPartsList  = -1;

        if( isSwitch == false ) {
            Erase();
        }
    }
    public void OnReturn()
    {
        if( Singleton<FadeManager>.Instance.IsTransition == false )
        { return; }

        // Ignored unless FadeManager.IsTransition is true; otherwise it fades out and loads
        // StageSelect.
        Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Cancel);
        Singleton<SoundManager>.Instance.StopBgm(0.5f);
        Singleton<FadeManager>.Instance.BlackOut(0.5f, () =>
        {
            SceneManager.LoadScene("StageSelect");
        });
    }
    public void OnClearWindow()
    {
        StartCoroutine(ExecPopup());
    }
    /// <summary>
    /// Takes snapshots before ClearStage so it can detect what this clear changed: stage 31 newly
    /// released, bonus stage 4 newly cleared, or the cleared count among stages 1 to 20 rising from
    /// 6 to 7. Only the first matching case opens the comment panel, and only if no review was
    /// recorded. The banner shows after the panel closes.
    /// </summary>
    private IEnumerator ExecPopup()
    {
        int bonus4 = 4;
        int clearNum = 0;
        bool isRelease31 = Singleton<SaveManager>.Instance.Stage[31].IsReleased;
        bool isClear80 = Singleton<SaveManager>.Instance.BonusStage[bonus4].IsClear;
        bool openPopup = false;

        Func<int> GetClearNumFirstReview = () =>
        {
            int i;
            int num = 0;
            for (i = 1; i <= 20; i++)
            {
                if (Singleton<SaveManager>.Instance.Stage[i].IsClear)
                {
                    num++;
                }
            }
            return num;
        };
        clearNum = GetClearNumFirstReview();

        int release_start;
        int release_end;
        Singleton<SaveManager>.Instance.ClearStage(StageNo, out release_start, out release_end);

        if (!_IsClearAnalytics)
        {
            _IsClearAnalytics = true;
        }

        ClearObject.OnOpen();

        // レビュー
        if (!Singleton<SaveManager>.Instance.Config.IsReview)
        {
            int openPopupIndex = -1;
            // For example, with six of stages 1 to 20 already cleared, clearing a new one among
            // them makes the recount 7, so the first case matches.
            if (StageNo <= 20 && clearNum == 6 && GetClearNumFirstReview() == 7)   // 7連
            {
                openPopupIndex = 0;
            }
            else if (!isRelease31 && Singleton<SaveManager>.Instance.Stage[31].IsReleased)    // エレベーター
            {
                openPopupIndex = 1;
            }
            else if (!isClear80 && Singleton<SaveManager>.Instance.BonusStage[bonus4].IsClear)  // 8色目で迷路
            {
                openPopupIndex = 2;
            }

            if (openPopupIndex >= 0)
            {
                openPopup = true;
                _commentController.ShowCommentPanel(() => {
                    Singleton<SaveManager>.Instance.Config.IsReview = true;
                    Singleton<SaveManager>.Instance.Save();
                    openPopup = false;
                });
            }
        }

        // Popupが開かれている間は次に進まないようにする
        while(openPopup)
        {
            // Polls once per frame until the panel's close callback clears openPopup.
            yield return new WaitForEndOfFrame();
        }

        IronSourceManager.ShowBanner();
    }
    public void OnFailed()
    {
        // During a tutorial, a failure only signals the tutorial step; otherwise it logs a retry
        // and respawns through RestartBall.
        if ( Singleton<TutorialManager>.Instance.IsTutorial )
        {
            Singleton<TutorialManager>.Instance.IsEndAction = true;
        }
        else
        {
            IgaworksInitManager.LogEventRetryStage(Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex);

            RestartBall();
        }
    }
    public void OnReset()
    {
        // Ignored while a GUI is open. It performs a full Reset, unlike RestartBall, so placed
        // parts are cleared and the stock is rebuilt from the asset.
        if( Singleton<GameManager>.Instance.IsGUI )
        { return; }

        Singleton<SoundManager>.Instance.PlaySe( SoundManager.Se.Decide );
        IgaworksInitManager.LogEventRetryStage(Singleton<SaveManager>.Instance.Config.RecordSelectStageIndex);
        Reset();
    }
    public Define.Parts SelectParts {
        get {
            // With index -1 or no list, the lookup throws, and the catch reports None.
            try {
                var obj = Singleton<GameManager>.Instance.PartsList[Singleton<GameManager>.Instance._IndexPartsList];
                return obj.parts;
            } catch {
                // 選択していない
                return Define.Parts.None;
            }
        }
    }
    public PartsData PartsPanelData {
        get {
            try {
                // Same lookup as SelectParts, returning null instead when nothing is selected.
                return Singleton<GameManager>.Instance.PartsList[Singleton<GameManager>.Instance._IndexPartsList];
            } catch {
                // 選択していない
                return null;
            }
        }
    }
    public bool EnableReplace {
        set {
            // Write-only; it has no effect before CreateStage has created the replace controller.
            if( _Replace != null ) {
                _Replace.enabled = value;
            }
        }
    }
    public bool IsEnableButton {
        get {
            // Buttons respond only while the ball is stopped and no GUI is open.
            return ( !_IsStart && !IsGUI );
        }
    }
}
