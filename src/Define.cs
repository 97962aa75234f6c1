/// <summary>
/// 定義クラス.
/// </summary>
public class Define
{
    /// <summary>
    /// シーン定義クラス.
    /// </summary>
    public sealed class BlackholeScene
    {
        /// <summary>
        /// Scene names as strings. The private constructor below keeps the class from being
        /// instantiated, so it serves only as a group of constants.
        /// </summary>
        public const string Title           = "Title";          // タイトル.
        public const string Game            = "Game";           // ゲーム.
        public const string StageSelect     = "StageSelect";    // ステージセレクト.
        public const string Edit            = "Edit";           // ステージエディット.
        private BlackholeScene()
        { }
    }

    /// <summary>
    /// パーツ種類.
    /// </summary>
    public enum Parts
    {
        /// <summary>
        /// None is -1 so that the real kinds count from 0: HalfSlope is 0, Switch 9, Goal 10 and
        /// LightBridge 11. Max is 12, the number of kinds. ClearAsset.Save keeps only HalfSlope
        /// through Switch.
        /// </summary>
        None = -1,      // 存在しない
        HalfSlope,      // ハーフ傾斜床.
        HalfBlock,      // ハーフ四角床.
        Slope,          // 傾斜床.
        Block,          // 四角床.
        Arrow,          // 矢印床.
        Elevator,       // エレベーター床.
        Dash,           // 加速床.
        Bridge,         // 橋.
        LightBlock,     // LightBlock
        Switch,         // スイッチ.
        Goal,           // ゴール.
        LightBridge,    // LightBridge.
        Max             // MAX.
    }

    /// <summary>
    /// エレベーター床の昇降状態.
    /// </summary>
    public enum ElevatorDirection
    {
        /// <summary>
        /// None is 0, the default value of the enum, so a field of this type that was never
        /// assigned reads as neither rising nor falling.
        /// </summary>
        None = 0,
        Up,     // 上昇中.
        Down,   // 下降中.
        Max     // MAX.
    }

    /// <summary>
    /// 床定義.
    /// </summary>
    public enum Floor
    {
        /// <summary>
        /// None is 0, so an unassigned Floor value means no floor.
        /// </summary>
        None = 0,   // 床無し.
        Normal,     // 通常.
        Goal,       // ゴール.
    }

    /// <summary>
    /// 向き.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// The values run Down 0, Left 1, Up 2, Right 3, so opposite directions always differ by 2.
        /// </summary>
        Down = 0,   // 下向き.
        Left,       // 左向き.
        Up,         // 上向き.
        Right,      // 右向き.
        Max         // MAX.
    }

    /// <summary>
    /// レイヤー種類.
    /// </summary>
    public enum Layer
    {
        /// <summary>
        /// These are Unity layer indices; layers 0 to 7 are Unity's built-in ones, so custom layers
        /// start at 8. ClearAsset.Load casts Put to int and assigns it to a GameObject's layer.
        /// </summary>
        Selecting = 8,  // 選択中
        Put = 9,        // 設置中
    }

    /// <summary>
    /// ファイル保存用パス.
    /// </summary>
    public static string SAVE_FILE
    {
        // The path is rebuilt from Unity's persistentDataPath, the per-application writable
        // folder, on every read rather than cached.
        get
        {
            return UnityEngine.Application.persistentDataPath + "/savedata.bin";
        }
    }

    /// <summary>
    /// 逆向き取得.
    /// </summary>
    /// <param name="dir">向き</param>
    public static Direction ReverseDirection( Direction dir )
    {
        // Down is the fallback, so Max or any value outside the four cases comes back as Down.
        Direction reverse = Direction.Down;

        // Swaps each direction with its opposite, e.g. Left (1) gives Right (3) and Up (2) gives
        // Down (0).
        switch( dir )
        {
            case Direction.Down:
                reverse = Direction.Up;
                break;
            case Direction.Up:
                reverse = Direction.Down;
                break;
            case Direction.Right:
                reverse = Direction.Left;
                break;
            case Direction.Left:
                reverse = Direction.Right;
                break;
        }

        return reverse;
    }

    /// <summary>
    /// ステージ名取得API
    /// </summary>
    /// <param name="no">World番号</param>
    public static string StageName( int no )
    {
        string tgtStageName = string.Empty;

        // Bonus stages are numbered from BONUS_STAGE_INDEX (1000), far above MAX_STAGE (100), so
        // this one threshold splits the two ranges: 1003 gives "Bonus3" and 12 gives "World12".
        if (no >= BONUS_STAGE_INDEX )    // ボーナスステージ
        {
            tgtStageName = string.Format( "Bonus{0}", no - BONUS_STAGE_INDEX );
        }
        else
        {
            tgtStageName = string.Format( "World{0}", no );
        }

        return tgtStageName;
    }

    public static int dp2px(double dp)
    {
        // Scales by Dpi and adds 0.5 before the int cast truncates, which rounds non-negative
        // results to the nearest integer. With Dpi 2, dp 10.3 gives 20.6 + 0.5 = 21.1, returned as
        // 21.
        return (int)(dp * Dpi + 0.5);
    }

    public static float px2dp(float px)
    {
        // Subtracts 0.5 before dividing by Dpi and does no rounding, e.g. with Dpi 2, px 21 gives
        // 20.5 / 2 = 10.25.
        return (px - 0.5f) / Dpi;
    }

    /**
     * ステージの色.
     */
    public enum StageColor
    {
        /// <summary>
        /// Values 0..7 index PathStageMaterial, PathStageArrowTex and PathStageConveyorTex, each of
        /// which lists eight paths in this same color order. Max (8) equals that length, so adding
        /// a color means adding one entry to each of the three arrays.
        /// </summary>
        White = 0,  // 白.
        Blue,       // 青.
        Green,      // 緑.
        YellowGreen,// 黄緑.
        Orange,     // オレンジ.
        Red,        // 赤
        Pink,       // ピンク.
        Navy,       // 紺色.
        Max         // MAX.
    }
    /**
     * ギミックチュートリアル種類 (GIMMICK_TUTORIAL_STAGE_NO, GIMMICK_TUTORIAL_DESC の添字).
     */
    public enum GimmickTutorial
    {
        Arrow = 0,  // 矢印.
        Bridge,     // 橋.
        Elevator,   // エレベーター.
        Conveyor,   // ベルトコンベアー.
        Switch,     // スイッチ.
        LightBlock, // ライトブロック.
    }
    ///////////////////////////////////////////////////////////////////
    // 非定数定義.
    ///////////////////////////////////////////////////////////////////
    public static readonly string   VERSION             = "1.6";    // バージョン.
    public static readonly string[] PathStageMaterial   = {  "material/stage/wall_white", // 白.
                                                            "material/stage/wall_blue", // 青.
                                                            "material/stage/wall_grn",  // 緑.
                                                            "material/stage/wall_ygrn", // 黄緑.
                                                            "material/stage/wall_org",  // オレンジ.
                                                            "material/stage/wall_red",  // 赤
                                                            "material/stage/wall_pink", // ピンク.
                                                            "material/stage/wall_navy"  // 紺色.
                                                          };
    public static readonly string[] PathStageArrowTex   = { "material/stage/ana_arw_white", // 白.
                                                            "material/stage/ana_arw_blue",  // 青.
                                                            "material/stage/ana_arw_grn",   // 緑.
                                                            "material/stage/ana_arw_ygrn",  // 黄緑.
                                                            "material/stage/ana_arw_org",   // オレンジ.
                                                            "material/stage/ana_arw_red",   // 赤
                                                            "material/stage/ana_arw_pink",  // ピンク.
                                                            "material/stage/ana_arw_navy",  // 紺色.
                                                          };
    public static readonly string[] PathStageConveyorTex= { "material/stage/tex_conv_white",// 白.
                                                            "material/stage/tex_conv_blue", // 青.
                                                            "material/stage/tex_conv_grn",  // 緑.
                                                            "material/stage/tex_conv_ygrn", // 黄緑.
                                                            "material/stage/tex_conv_org",  // オレンジ.
                                                            "material/stage/tex_conv_red",  // 赤
                                                            "material/stage/tex_conv_pink", // ピンク.
                                                            "material/stage/tex_conv_navy", // 紺色.
                                                          };
    /// <summary>
    /// Grid size is 6 by 6 floor cells and 14 height steps, 504 cells in all. ClearAsset.Save walks
    /// every one of them, so changing these values changes the range of coordinates it can store.
    /// </summary>
    public static readonly int      FLOOR_X             = 6; // 床数.
    public static readonly int      FLOOR_Y             = 6; // 床数.
    public static readonly int      STAGE_H             = 14;// ステージ高さ幅.

    /// <summary>
    /// Names of scene objects. GO_NAME_PARTS_FIXED is looked up with GameObject.Find in
    /// ClearAsset.Load, and several paths below are composed from these names, so renaming a scene
    /// object means changing the value here.
    /// </summary>
    public static readonly string GO_NAME_BALL           = "ball";                  // ボールゲームオブジェクト名.
    public static readonly string GO_NAME_START          = "start";                 // スタートゲームオブジェクト名.
    public static readonly string GO_NAME_STAGE          = "stage";                 // ステージゲームオブジェクト名.
    public static readonly string GO_NAME_SET            = "set";                   // 設置パーツ.
    public static readonly string GO_NAME_GOAL_DUMMY     = "goal_dummy";            // ゴールダミーオブジェクト.   
    public static readonly string GO_NAME_PARTS_DUMMY    = "parts_dummy";           // ダミーパーツオブジェクト.
    public static readonly string GO_NAME_PARTS_FIXED    = "parts_fixed";           // fix配置ゲームオブジェクト名.
    public static readonly string GO_NAME_PARTS_TUNNEL0  = "tunnel0";               // トンネルのパーツ1（入り口）
    public static readonly string GO_NAME_PARTS_TUNNEL1  = "tunnel1";               // トンネルのパーツ2（床オブジェクト）
    public static readonly string GO_NAME_PARTS_LIGHT_BRIDGE = "parts_light_bridge";// ライトブリッジのパーツ.
    public static readonly string GO_NAME_DELETE_CONTROLLER    = "delete_controller";   // 削除コントローラー.
    public static readonly string GO_NAME_REPLACE_CONTROLLER    = "replace_controller"; // 入れ替えコントローラー.

    /// <summary>
    /// Static readonly fields are initialized in textual order, so every composed path must stay
    /// below the fields it uses. Placed above GO_NAME_START, PATH_PREFAB_START would read a null
    /// name and end up as just "prefab/".
    /// </summary>
    public static readonly string PATH_PREFAB_ROOT              = "prefab/";                // Prefabルート.
    public static readonly string PATH_PREFAB_START             = PATH_PREFAB_ROOT + GO_NAME_START;                 // Start.
    public static readonly string PATH_PREFAB_GOAL              = PATH_PREFAB_ROOT + "goal";                        // Goal.
    public static readonly string PATH_PREFAB_BALL              = PATH_PREFAB_ROOT + GO_NAME_BALL;                  // Ball.
    public static readonly string PATH_PREFAB_REPLACE_CTRL      = PATH_PREFAB_ROOT + GO_NAME_REPLACE_CONTROLLER;    // 入れ替えコントローラ.
    public static readonly string PATH_PREFAB_DELETE_CTRL       = PATH_PREFAB_ROOT + GO_NAME_DELETE_CONTROLLER;     // 削除コントローラ.
    public static readonly string PATH_PREFAB_PARTS_HALF_BLOCK  = PATH_PREFAB_ROOT + "parts_half_block";           // ハーフブロック.
    public static readonly string PATH_PREFAB_PARTS_BLOCK       = PATH_PREFAB_ROOT + "parts_block";                 // ブロック.
    public static readonly string PATH_PREFAB_PARTS_HALF_SLOPE  = PATH_PREFAB_ROOT + "parts_half_slope";            // ハーフ坂.
    public static readonly string PATH_PREFAB_PARTS_SLOPE       = PATH_PREFAB_ROOT + "parts_slope";                 // 坂.
    public static readonly string PATH_PREFAB_PARTS_ARROW       = PATH_PREFAB_ROOT + "parts_arrow";                 // 矢印.
    public static readonly string PATH_PREFAB_PARTS_BRIDGE      = PATH_PREFAB_ROOT + "parts_bridge";                // バリア.
    public static readonly string PATH_PREFAB_PARTS_SWITCH      = PATH_PREFAB_ROOT + "parts_switch";                // スイッチ.
    public static readonly string PATH_PREFAB_PARTS_ELEVATOR_BASE    = PATH_PREFAB_ROOT + "parts_elevator_base";    // エレベータ台.
    public static readonly string PATH_PREFAB_PARTS_ELEVATOR_UPPER   = PATH_PREFAB_ROOT + "parts_elevator_upper";   // エレベータ上載せ.
    public static readonly string PATH_PREFAB_PARTS_CONVEYOR         = PATH_PREFAB_ROOT + "parts_conveyor";         // ベルトコンベアー.
    public static readonly string PATH_PREFAB_PARTS_LIGHT_BLOCK      = PATH_PREFAB_ROOT + "parts_light_block";      // ライトブロック.
    public static readonly string PATH_PREFAB_PARTS_LIGHT_BRIDGE     = PATH_PREFAB_ROOT + GO_NAME_PARTS_LIGHT_BRIDGE;   // ライトブリッジ.
    public static readonly string PATH_PREFAB_GOAL_DUMMY             = PATH_PREFAB_ROOT + GO_NAME_GOAL_DUMMY;           // ダミーゴール.
    public static readonly string PATH_PREFAB_TUNNEL0                = PATH_PREFAB_ROOT + GO_NAME_PARTS_TUNNEL0;        // トンネル（入り口）
    public static readonly string PATH_PREFAB_TUNNEL1                = PATH_PREFAB_ROOT + GO_NAME_PARTS_TUNNEL1;        // トンネル（床オブジェクト）
    public static readonly string PATH_PREFAB_STAGE_BLOCK            = PATH_PREFAB_ROOT + "stage_block";                // ステージギミック.
    public static readonly string PATH_PREFAB_STAGE_SWITCH          = PATH_PREFAB_ROOT + "stage_switch";                   // ステージギミック.
    public static readonly string PATH_PREFAB_STAGE_SWITCH_GOAL     = PATH_PREFAB_ROOT + "stage_switch_goal";              // ステージギミック.
    /// <summary>
    /// These two UI paths do not use PATH_PREFAB_ROOT, so they start with "ui/prefab/" instead of
    /// "prefab/".
    /// </summary>
    public static readonly string PATH_PREFAB_PANEL_STAGE           = "ui/prefab/panel_stage";                                 // ステージ選択パネル.
    public static readonly string PATH_PREFAB_PANEL_STAGE_BONUS     = "ui/prefab/panel_stage_bonus";                           // ボーナスステージ選択パネル.
    /// <summary>
    /// Tutorial prefabs sit one folder deeper than the root, e.g. "prefab/tutorial/tutorial_floor".
    /// </summary>
    public static readonly string PATH_PREFAB_TUTORIAL_FLOOR        = PATH_PREFAB_ROOT + "tutorial/tutorial_floor";            // チュートリアル床.
    public static readonly string PATH_PREFAB_TUTORIAL_BLOCK        = PATH_PREFAB_ROOT + "tutorial/tutorial_block";            // チュートリアルブロック.

    /// <summary>
    /// Paths of objects below the stage object, with '/' between levels, e.g.
    /// "stage/wall_left/start".
    /// </summary>
    public static readonly string GO_PATH_START_LEFT     = GO_NAME_STAGE + "/wall_left/" + GO_NAME_START;            // スタートオブジェクト.
    public static readonly string GO_PATH_START_RIGHT    = GO_NAME_STAGE + "/wall_right/" + GO_NAME_START;           // スタートオブジェクト.
    /// <summary>
    /// Holds two string.Format slots written back to back. Filling them with 2 and 3 gives
    /// "stage/wall_left/wall23", so the values are joined with no separator.
    /// </summary>
    public static readonly string GO_PATH_WALL_LEFT      = GO_NAME_STAGE + "/wall_left/wall{0}{1}";                  // 壁オブジェクト.
    public static readonly string GO_PATH_WALL_RIGHT     = GO_NAME_STAGE + "/wall_right/wall{0}{1}";                 // 壁オブジェクト.
    public static readonly string GO_PATH_ROOT_WALL_LEFT = GO_NAME_STAGE + "/wall_left";                             // 壁ルートオブジェクト.
    public static readonly string GO_PATH_ROOT_WALL_RIGHT= GO_NAME_STAGE + "/wall_right";                            // 壁ルートオブジェクト.
    public static readonly string GO_PATH_GOAL           = GO_NAME_STAGE + "/floor/goal";                            // ゴールオブジェクト.
    /// <summary>
    /// Uses the same two-slot pattern for floor tiles: 0 and 5 give "stage/floor/Floor_normal05".
    /// </summary>
    public static readonly string GO_PATH_FLOOR          = GO_NAME_STAGE + "/floor/Floor_normal{0}{1}";              // 床オブジェクト.
    public static readonly string GO_PATH_ROOT_FLOOR     = GO_NAME_STAGE + "/floor";                                 // 床ルートオブジェクト.
    /// <summary>
    /// The controllers are looked up as children of parts_fixed, giving
    /// "parts_fixed/delete_controller" and "parts_fixed/replace_controller".
    /// </summary>
    public static readonly string GO_PATH_DELETE_CTRL    = GO_NAME_PARTS_FIXED + "/" + GO_NAME_DELETE_CONTROLLER;    // 削除コントローラーオブジェクト.
    public static readonly string GO_PATH_REPLACE_CTRL   = GO_NAME_PARTS_FIXED + "/" + GO_NAME_REPLACE_CONTROLLER;    // 入れ替えコントローラーオブジェクト.

    public static readonly string MAT_PARTS_MOVING       = "material/parts_moving";    // 移動中.
    public static readonly string MAT_PARTS_PUT          = "material/parts_put";       // 設置中.
    public static readonly string MAT_BALL_FAILED        = "material/ball_failed";     // 失敗.

    /// <summary>
    /// The effect paths spell out "prefab/" themselves instead of using PATH_PREFAB_ROOT, so
    /// changing that root leaves them unchanged.
    /// </summary>
    public static readonly string EFT_BALL_FAILED        = "prefab/effect/eff_dead";   // 失敗時エフェクト.
    public static readonly string EFT_GOAL               = "prefab/effect/eff_goal";   // ゴール時エフェクト.
    public static readonly string EFT_GOAL_LOOP          = "prefab/effect/eff_goal_loop";// ゴール時ループエフェクト.

    public static readonly string TEXTURE_BTN_FOOTER     = "ui/game_btn_footer";       // フッターボタン.
    public static readonly string TEXTURE_BTN_FOOTER_PUSH= "ui/game_btn_footer_push";  // フッター画像.
    public static readonly string TEXTURE_BTN_CLOSE      = "ui/common_botn_cancel";    // 共通　×ボタン.
    public static readonly string TEXTURE_BTN_NEXTWORLD  = "ui/popup_btn_next";        // 共通ネクストボタン
    public static readonly string TEXTURE_BTN_OK         = "ui/game_btn_ctrl_ok";      // ボールを動かすボタンテクスチャ.

    /// <summary>
    /// Four tutorial arrow images, numbered 01 to 04 in the order left, up, right, down.
    /// </summary>
    public static readonly string TEXTURE_TUTORIAL_ARROW_LEFT    = "ui/game_bg_ctrl_tutorial01"; // 矢印.
    public static readonly string TEXTURE_TUTORIAL_ARROW_UP      = "ui/game_bg_ctrl_tutorial02"; // 矢印.
    public static readonly string TEXTURE_TUTORIAL_ARROW_RIGHT   = "ui/game_bg_ctrl_tutorial03"; // 矢印.
    public static readonly string TEXTURE_TUTORIAL_ARROW_DOWN    = "ui/game_bg_ctrl_tutorial04"; // 矢印.
    public static readonly string PREFAB_TUTORIAL_NAVI           = "ui/prefab/navi";             // ナビープレハブ.
    /// <summary>
    /// Six stage numbers. GIMMICK_TUTORIAL_DESC also has six entries and there are six gimmick
    /// image arrays, so one index in 0..5 fits all of them.
    /// </summary>
    public static readonly int[]  GIMMICK_TUTORIAL_STAGE_NO      = { 3, 11, 36, 46, 56, 66 };    // ギミックチュートリアルステージ番号.
    /// <summary>
    /// The image sequences differ in length: arrow 8, bridge 7, elevator 10, conveyor 6, switch 7,
    /// block 7. Each must therefore be bounded by its own Length.
    /// </summary>
    public static readonly string[] TEXTURE_TUTORIAL_ARROW =
    {
        "ui/tutorial/gimmick/arrow/image0",
        "ui/tutorial/gimmick/arrow/image1",
        "ui/tutorial/gimmick/arrow/image2",
        "ui/tutorial/gimmick/arrow/image3",
        "ui/tutorial/gimmick/arrow/image4",
        "ui/tutorial/gimmick/arrow/image5",
        "ui/tutorial/gimmick/arrow/image6",
        "ui/tutorial/gimmick/arrow/image7",
    };
    public static readonly string[] TEXTURE_TUTORIAL_BRIDGE =
    {
        "ui/tutorial/gimmick/bridge/image0",
        "ui/tutorial/gimmick/bridge/image1",
        "ui/tutorial/gimmick/bridge/image2",
        "ui/tutorial/gimmick/bridge/image3",
        "ui/tutorial/gimmick/bridge/image4",
        "ui/tutorial/gimmick/bridge/image5",
        "ui/tutorial/gimmick/bridge/image6",
    };
    public static readonly string[] TEXTURE_TUTORIAL_ELEVATOR =
    {
        "ui/tutorial/gimmick/elevator/image0",
        "ui/tutorial/gimmick/elevator/image1",
        "ui/tutorial/gimmick/elevator/image2",
        "ui/tutorial/gimmick/elevator/image3",
        "ui/tutorial/gimmick/elevator/image4",
        "ui/tutorial/gimmick/elevator/image5",
        "ui/tutorial/gimmick/elevator/image6",
        "ui/tutorial/gimmick/elevator/image7",
        "ui/tutorial/gimmick/elevator/image8",
        "ui/tutorial/gimmick/elevator/image9",
    };
    public static readonly string[] TEXTURE_TUTORIAL_CONVEYOR =
    {
        "ui/tutorial/gimmick/conveyor/image0",
        "ui/tutorial/gimmick/conveyor/image1",
        "ui/tutorial/gimmick/conveyor/image2",
        "ui/tutorial/gimmick/conveyor/image3",
        "ui/tutorial/gimmick/conveyor/image4",
        "ui/tutorial/gimmick/conveyor/image5",
    };
    public static readonly string[] TEXTURE_TUTORIAL_SWITCH =
    {
        "ui/tutorial/gimmick/switch/image0",
        "ui/tutorial/gimmick/switch/image1",
        "ui/tutorial/gimmick/switch/image2",
        "ui/tutorial/gimmick/switch/image3",
        "ui/tutorial/gimmick/switch/image4",
        "ui/tutorial/gimmick/switch/image5",
        "ui/tutorial/gimmick/switch/image6",
    };
    public static readonly string[] TEXTURE_TUTORIAL_LIGHT_BLOCK =
    {
        "ui/tutorial/gimmick/block/image0",
        "ui/tutorial/gimmick/block/image1",
        "ui/tutorial/gimmick/block/image2",
        "ui/tutorial/gimmick/block/image3",
        "ui/tutorial/gimmick/block/image4",
        "ui/tutorial/gimmick/block/image5",
        "ui/tutorial/gimmick/block/image6",
    };
    /// <summary>
    /// Declared static without readonly, unlike its neighbours, so the array reference itself can
    /// be reassigned at runtime.
    /// </summary>
    public static string[] GIMMICK_TUTORIAL_DESC = { "上にのると矢印の方向に進路変更します",
                                                     "ギミックから橋を渡せます",
                                                     "入口に入ると出口まで運びます",
                                                     "上を通過すると加速します",
                                                     "スイッチにのると障害物が消えます",
                                                     "設置するとギミック間に橋を渡します",
                                                   };
    /// <summary>
    /// Ball motion values. Decelerations are stored as negative numbers, and each slope
    /// deceleration mirrors its acceleration: 7.5 and -7.5 for full slopes, 3 and -3 for half
    /// slopes.
    /// </summary>
    public static readonly float BALL_DEFAULT_SPEED  = 4.0f;        // ボールの初期速度.
    public static readonly float BALL_DECELERATION   = -2.0f;       // ボールの減速値.
    public static readonly float BALL_GRAVITY        = -10.0f;      // ボールの重力.
    public static readonly float SLOPE_ACCELERATION  = 7.5f;        // 傾斜床の加速値.
    public static readonly float SLOPE_DECELERATION  = -7.5f;       // 傾斜床の減速値.
    public static readonly float HALF_SLOPE_ACCELERATION = 3.0f;    // ハーフ傾斜床の加速値.
    public static readonly float HALF_SLOPE_DECELERATION = -3.0f;   // ハーフ傾斜床の減速値.
    public static readonly float CONVEYOR_ACCELERATION   = 10.0f;   // ベルトコンベアーの加速値.
    /// <summary>
    /// The speed limit is five times BALL_DEFAULT_SPEED, 20 against 4.
    /// </summary>
    public static readonly float MAX_BALL_SPPED      = 20.0f;       // ボールの最大速度.
    /// <summary>
    /// Reference resolution of 1080 by 1920. Flick.IsTouchRange multiplies touch y by
    /// BASE_SCREEN_HEIGHT / Screen.height to compare in this space.
    /// </summary>
    public static readonly float BASE_SCREEN_WIDTH   = 1080.0f;     // 画面幅.
    public static readonly float BASE_SCREEN_HEIGHT  = 1920.0f;     // 画面高さ.
    /// <summary>
    /// With BONUS_STAGE_INDEX at 1000 and MAX_BONUS_STAGE at 8, StageName turns 1000 through 1007
    /// into Bonus0 through Bonus7, well clear of the 100 world stages.
    /// </summary>
    public static readonly int   MAX_STAGE           = 100;         // ステージ最大数.
    public static readonly int   MAX_BONUS_STAGE     = 8;           // ボーナスステージ最大数.   
    public static readonly int   BONUS_STAGE_INDEX   = 1000;        // ボーナスステージインデックス.

    public static readonly string PATH_NAME_SCREENSHOT = "ss.png";  // スクリーンショットファイルパス.

    // ステージ選択.
    public static readonly string STAGE_SELECT_TEXT_CONFIRM= "WORLD.{0}に挑戦しますか？";  // ステージセレクト選択前テキスト.
    // ボーナスステージ選択.
    public static readonly string BONUS_SELECT_TEXT_CONFIRM = "BONUS GAMEに挑戦しますか？";  // ステージセレクト選択前テキスト.

    public static readonly string TEXT_NOW_LOADING = "Now Loading";     // ローディング中.

    public static readonly string TEXT_BONUS_TITLE = "BONUS";           // ボーナステキスト.
    /// <summary>
    /// Takes three string.Format arguments in order: two world numbers that bound a range, then a
    /// count.
    /// </summary>
    public static readonly string TEXT_BONUS_RELEASE = "WORLD{0}-{1}の内{2}つ制覇で解禁"; // ボーナス解禁条件テキスト.
    public static readonly string TEXT_POPUP_STAGE_RELEASE = "おめでとうございます！\n新しいBONUSステージとWORLD{0}−{1}が\n開放されました！";    // ステージ解禁ポップアップテキスト.
    public static readonly string TEXT_POPUP_BONUS_RELEASE = "おめでとうございます！\n新しいBONUSステージが開放されました。";    // ボーナスステージ解禁ポップアップテキスト.
    public static readonly string TEXT_POPUP_STAGE_ONLY_RELEASE = "おめでとうございます！\n新たにWORLD{0}−{1}が\n開放されました！";      // ステージのみ解禁ポップアップテキスト.

    // Share comment. 
    public static readonly string PACKAGE_NAME = "com.app.blackhole";    // パッケージ名.
    public static readonly string APP_NAME = "BLACK HOLE";               // アプリケーション名.
    public static readonly string APP_ID = "YOUR_APP_ID";                // APP ID.
    
    public static readonly string PLAY_STORE_SHORT_PATH = "https://goo.gl/V92MZ8";  // 省略型パス.
    /// <summary>
    /// Built by appending PACKAGE_NAME, so it must stay below that field for the same textual-order
    /// reason as the prefab paths.
    /// </summary>
    public static readonly string PLAY_STORE_PATH = "https://play.google.com/store/apps/details?id=" + PACKAGE_NAME;  // プレイストアパス.
    /// <summary>
    /// The share texts embed PLAY_STORE_SHORT_PATH and are therefore declared after it.
    /// </summary>
    public static readonly string SHARE_TWITTER_COMMENT = "あなたにクリアできますか？\n−−\n世の中で最も困難な物理ゲーム\n−BLACK HOLE−\n\n" + PLAY_STORE_SHORT_PATH + "\n\n#BLACKHOLE\n#物理ゲーム";   // ツイッターシェアコメント.
    public static readonly string SHARE_LINE_COMMENT = "世の中で最も困難な物理ゲーム−BLACK HOLE− " + PLAY_STORE_SHORT_PATH;    // ラインシェアコメント.
    public static readonly string SHARE_FACEBOOK_COMMENT = APP_NAME;    // フェイスブックシェアコメント.
    /// <summary>
    /// Joins APP_NAME and PLAY_STORE_PATH with a line break between them.
    /// </summary>
    public static readonly string SHARE_INSTAGRAM_COMMENT = APP_NAME + "\n" + PLAY_STORE_PATH; // インスタグラムエアコメント.
    /// <summary>
    /// Mutable, unlike the constants around it. dp2px and px2dp read its current value, which is 1
    /// until something assigns it.
    /// </summary>
    public static float Dpi = 1.0f;
    // レビュー.
    public static readonly string[,] TEXT_REVIEW =
    { { "ブラックホールをプレイ頂きありがとうございます。この世界はまだまだ続き、これから徐々に困難を極めます。もしよろしければ、これからプレイするユーザーに向けてレビューで感想をお願いします。", "レビューする", "レビューしない" },
      { "ここまできたあなたは中々の頭脳の持ち主。この世界はこれからさらに困難を極めます。よろしければ、レビューで他のユーザーに向けてコツを書いてあげて下さい。", "コツを書く", "やめとく" },
      { "ボーナスステージクリアおめでとうございます。今後のステージ追加に向けて、よろしければレビューで応援をお願いします。", "ステージ追加を希望", "やめとく" } 
    };

    /// <summary>
    /// 広告ID.
    /// </summary>
    public static readonly string   IMOBILE_PID = "YOUR_IMOBILE_PID";
    public static readonly string   IMOBILE_MID = "YOUR_IMOBILE_MID";
    public static readonly string   IMOBILE_SID = "YOUR_IMOBILE_SID";

    public static readonly string   IMOBILE_INST_PID = "YOUR_IMOBILE_INST_PID";
    public static readonly string   IMOBILE_INST_MID = "YOUR_IMOBILE_INST_MID";
    public static readonly string   IMOBILE_INST_SID = "YOUR_IMOBILE_INST_SID";

    public static readonly string   ADGEN_RECT      = "YOUR_ADGEN_RECT_ID";
    public static readonly string   ADGEN_HEADER    = "YOUR_ADGEN_HEADER_ID";
    public static readonly string   ADGEN_FOOTER    = "YOUR_ADGEN_FOOTER_ID";
    public static readonly string   ADGEN_RECT_JS   = "http://oz.adserver.example/ad/0153_black/rectangle/ad1.php";
    public static readonly string   ICON_JS_FULL_WIDTH  = "http://oz.adserver.example/ad/0153_black/notclear/ad1.php";
    public static readonly string   ICON_JS_RIGHT       = "http://oz.adserver.example/ad/0153_black/right/ad1.php";
    public static readonly string   ICON_JS_LEFT        = "http://oz.adserver.example/ad/0153_black/left/ad1.php";
    public static readonly string   TOP_JS          = "http://ad.adserver.example/0204_blackhole/top/amoad.html";

    public static readonly string   NEND_KEY        = "YOUR_NEND_API_KEY";               // nend!.
    public static readonly string   NEND_ID         = "YOUR_NEND_SPOT_ID";

    public static readonly string   APPLIPROMATION_APP_KEY  = "YOUR_APPLIPROMOTION_APP_KEY";    // アプリピ!.

    public static readonly string   ADSTIR_MEDIA_ID         = "YOUR_ADSTIR_MEDIA_ID";           // adstir!.
    public static readonly int      ADSTIR_SPOT             = 1;

    public static readonly int      PARTY_TRACK_ID          = 0;                                // パーティトラック.
    public static readonly string   PARTY_TRACK_KEY         = "YOUR_PARTY_TRACK_KEY";    

    public static readonly string   AD_MOB_BANNER_ID        = "YOUR_ADMOB_BANNER_ID";           // admob.
    public static readonly string   AD_MOB_RECT_ID          = "YOUR_ADMOB_RECT_ID";
    public static readonly string   AD_MOB_INTERSTITIAL     = "YOUR_ADMOB_INTERSTITIAL_ID";
}
