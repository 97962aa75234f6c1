/*
 * Holds every stage's layout as serialized data with no logic of its own. Stage is indexed by
 * stage number. Each StageData gathers the start and goal positions, the parts the player may
 * place with their counts, fixed gimmicks, tunnel ends and listed floor cells. FloorSetMode
 * decides how those floor cells are read.
 */
using UnityEngine;

/// <summary>
/// ステージ情報ScriptableObject.
/// 座標は x:列 0..5、y:行 0..5、h:段（1段0.5）。壁の上のもの（スタート、トンネル）は x:壁の位置、y:段.
/// </summary>
public class StageAsset : ScriptableObject
{
    /// <summary>
    /// ステージ配列（ステージ番号が添字）.
    /// </summary>
    public StageData[] Stage;

    /// <summary>
    /// 床の設定方法.
    /// </summary>
    public enum FloorSetMode
    {
        Hole,       // Floorに穴をあける.
        Insert,     // Floorだけ床を作る.
    }

    /// <summary>
    /// 1ステージ.
    /// </summary>
    [System.Serializable]
    public class StageData
    {
        public StartData        Start = new StartData();            // スタート.
        public GoalData         Goal = new GoalData();              // ゴール.
        /// <summary>
        /// These arrays start empty rather than null, so a StageData built in code can be looped
        /// over before anything is added.
        /// </summary>
        public PartsData[]      Parts = new PartsData[0];           // 使えるパーツと数.
        public StagePartsData[] StageParts = new StagePartsData[0]; // ステージギミック.
        public TunnelData[]     Tunnel = new TunnelData[0];         // トンネル.
        public FloorData[]      Floor = new FloorData[0];           // 床（穴、または床）.
        /// <summary>
        /// Left unset, this is Hole, the enum's first and zero value.
        /// </summary>
        public FloorSetMode     FloorSetMode;                       // 床の設定方法.
    }

    /// <summary>
    /// スタート（left:左の壁、でなければ右の壁）.
    /// </summary>
    [System.Serializable]
    public class StartData
    {
        public int  x;
        public int  y;
        public bool left;
    }

    /// <summary>
    /// ゴール（IsSwitch:スイッチで下がるゴール）.
    /// </summary>
    [System.Serializable]
    public class GoalData
    {
        public int  x;
        public int  y;
        /// <summary>
        /// Height in levels of 0.5, so h 3 puts the goal 1.5 up.
        /// </summary>
        public int  h;
        public bool IsSwitch;
    }

    /// <summary>
    /// 使えるパーツと数.
    /// </summary>
    [System.Serializable]
    public class PartsData
    {
        public Define.Parts parts;
        public int          num;
    }

    /// <summary>
    /// ステージギミック（xx,yy,hhが全て負なら1個、でなければ範囲、hは2段ずつ）.
    /// </summary>
    [System.Serializable]
    public class StagePartsData
    {
        public int          x;
        public int          y;
        public int          h;
        public int          xx;
        public int          yy;
        public int          hh;
        public Define.Parts Parts;
    }

    /// <summary>
    /// トンネル（同じidの2つがつながる、参照で比べるのでclass）.
    /// </summary>
    [System.Serializable]
    public class TunnelData
    {
        public int  x;
        public int  y;
        public bool left;
        public int  id;
    }

    /// <summary>
    /// 床の位置.
    /// </summary>
    [System.Serializable]
    public class FloorData
    {
        public int x;
        public int y;
    }
}
