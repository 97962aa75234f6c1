/*
 * Places a light block that, once put on the grid, looks outward along the four axis directions at
 * its own height. It links itself to the first other light block found with a row of dummy
 * light-bridge pieces. Each scan stops at the first occupied cell of any kind. The pieces of one
 * link sit under a named container parented to the fixed-parts object, and that container is
 * recorded in the lists of both linked blocks. If nothing is found going up in y or right in x, a
 * tunnel at that floor edge one level up lets the search continue from the tunnel's far side.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartsLightBlock : PartsBase
{
    // 管理しているブリッジ
    internal List<GameObject> _BridgeManaged = new List<GameObject>();

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    private void Start()
    {
        Parts = Define.Parts.LightBlock;
        if (SetData != null)
            SetData.Parts = Parts;
    }

    //===========================================================
    // <summary>更新</summary>
    //===========================================================
    public override void Update()
    {
        base.Update();

        // Put runs again on every frame the game manager flags a changed object, so links are
        // rebuilt when the board changes while this block is placed.
        if (_IsPut == true && Singleton<GameManager>.Instance.IsChangedObject == true)
            Put();
    }

    //===========================================================
    // <summary>リセット</summary>
    //===========================================================
    public override void Reset()
    {
    }

    //===========================================================
    // <summary>ボールの移動する処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void MoveBall(Ball ball)
    {
        // On a flat light block the ball slows, then rolls forward along its local z by speed
        // times frame time.
        ball.Deceleration();
        ball.transform.Translate(0, 0, ball.Speed * Time.deltaTime);
    }

    //===========================================================
    // <summary>Rayを足裏に当てた時に地面と判定するかどうかの判定</summary>
    // <param name="ball">ボール</param>
    // <returns>地面と判定するかどうか</returns>
    //===========================================================
    public override bool IsWall(Ball ball)
    {
        // Always reports ground, so a ball can roll across the block.
        return true;
    }

    //===========================================================
    // <summary>設置時の処理（四方に光の道を探索）</summary>
    //===========================================================
    public override void Put()
    {
        base.Put();
        // In move mode only the base placement runs and no bridges are searched.
        if (Singleton<GameManager>.Instance.PartsPanelOperate.IsModeMove == true)
            return;

        bool foundUp = false;
        // Scans cells y+1 up to FLOOR_Y-1. foundUp records whether anything blocked the way, not
        // only a light block, and it decides whether the tunnel check below runs.
        for (int y = SetData.y + 1; y < Define.FLOOR_Y; ++y)
        {
            foundUp = SearchLightBlock(SetData.x, y, SetData.h);
            if (foundUp == true)
                break;
        }
        // The downward and leftward scans stop at index 0 and have no tunnel continuation.
        for (int y = SetData.y - 1; y >= 0; --y)
        {
            if (SearchLightBlock(SetData.x, y, SetData.h) == true)
                break;
        }
        for (int x = SetData.x - 1; x >= 0; --x)
        {
            if (SearchLightBlock(x, SetData.y, SetData.h) == true)
                break;
        }
        bool foundRight = false;
        for (int x = SetData.x + 1; x < Define.FLOOR_X; ++x)
        {
            foundRight = SearchLightBlock(x, SetData.y, SetData.h);
            if (foundRight == true)
                break;
        }

        // トンネルの先を探索
        int tunnel = -1;
        if (foundUp == false)
        {
            // The tunnel lookup uses the just-past-edge coordinate FLOOR_Y and the level one above
            // this block; -1 means no tunnel there.
            tunnel = Singleton<GameManager>.Instance.IsTunnel(SetData.x, Define.FLOOR_Y, SetData.h + 1);
            if (tunnel != -1)
            {
                int tx, ty, th;
                bool left;
                Singleton<GameManager>.Instance.GetTunnelPos(tunnel, out tx, out ty, out th, out left);
                // The search resumes at the tunnel's reported position one level below its height,
                // and left chooses whether it runs along y or along x.
                SearchLightBlockForTunnel(SetData.x, Define.FLOOR_Y, SetData.h, tx, ty, th - 1, left);
            }
        }
        if (foundRight == false)
        {
            // Same check for the right edge at x = FLOOR_X.
            tunnel = Singleton<GameManager>.Instance.IsTunnel(Define.FLOOR_X, SetData.y, SetData.h + 1);
            if (tunnel != -1)
            {
                int tx, ty, th;
                bool left;
                Singleton<GameManager>.Instance.GetTunnelPos(tunnel, out tx, out ty, out th, out left);
                SearchLightBlockForTunnel(Define.FLOOR_X, SetData.y, SetData.h, tx, ty, th - 1, left);
            }
        }
    }

    //===========================================================
    // <summary>光ブロックを探索して、見つかればブリッジを作成</summary>
    // <param name="x">X座標</param>
    // <param name="y">Y座標</param>
    // <param name="h">H座標</param>
    // <returns>何かが置かれていたかどうか</returns>
    //===========================================================
    private bool SearchLightBlock(int x, int y, int h)
    {
        // Any occupied cell ends the scan with true even when no bridge is made, so another part
        // type in the way blocks the link.
        if (Singleton<GameManager>.Instance.IsSetObject(x, y, h) == true)
        {
            var data = Singleton<GameManager>.Instance.GetParts(x, y, h);
            if (data.Parts == Define.Parts.LightBlock && data.Object != null)
            {
                PartsLightBlock block = data.Object.GetComponent<PartsLightBlock>();
                if (block != null)
                {
                    // A fresh empty GameObject named for light bridges holds this link's pieces;
                    // it is parented under the object found by name, which must exist in the
                    // scene.
                    GameObject bridgeLine = new GameObject();
                    bridgeLine.name = Define.GO_NAME_PARTS_LIGHT_BRIDGE;
                    GameObject fixedObj = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
                    bridgeLine.transform.parent = fixedObj.transform;
                    CreateBridge(x, y, h, bridgeLine.transform);
                    _BridgeManaged.Add(bridgeLine);
                    // Registering the container with both blocks lets whichever block is deleted
                    // first destroy the shared link.
                    block._BridgeManaged.Add(bridgeLine);
                }
            }
            return true;
        }
        return false;
    }

    //===========================================================
    // <summary>自身と指定位置の間にブリッジを作成</summary>
    // <param name="x">X座標</param>
    // <param name="y">Y座標</param>
    // <param name="h">H座標</param>
    // <param name="parent">親</param>
    //===========================================================
    private void CreateBridge(int x, int y, int h, Transform parent)
    {
        GameObject prefab = Singleton<PartsPrefabManager>.Instance.Get(Define.Parts.LightBridge);
        // Each piece is placed at world (xx, h*0.5, yy), so grid y maps to world z and each height
        // level is half a unit. The piece is flagged as a dummy and added to the game manager's
        // grid.
        System.Action<int,int> Create = (xx, yy) =>
        {
            var bridge = Instantiate(prefab, new Vector3(xx, h * 0.5f, yy), Quaternion.identity);
            bridge.transform.parent = parent;
            PartsBase parts = bridge.GetComponent<PartsBase>();
            parts.Set(xx, yy, h);
            parts.SetData.IsDummy = true;
            Singleton<GameManager>.Instance.AddObject(parts.SetData);
        };

        // Only cells strictly between the two blocks get pieces. For example, this block at y=2
        // and the found one at y=6 fill y=3,4,5, and adjacent blocks get none. A target on neither
        // axis gets no bridge.
        if (x == SetData.x)
        {
            if (y > SetData.y)
            {
                for (int i = SetData.y + 1; i < y; ++i)
                    Create(x, i);
            }
            else
            {
                for (int i = SetData.y - 1; i > y; --i)
                    Create(x, i);
            }
        }
        else if (y == SetData.y)
        {
            if (x > SetData.x)
            {
                for (int i = SetData.x + 1; i < x; ++i)
                    Create(i, y);
            }
            else
            {
                for (int i = SetData.x - 1; i > x; --i)
                    Create(i, y);
            }
        }
    }

    //===========================================================
    // <summary>削除された時の処理</summary>
    //===========================================================
    public override void OnDelete()
    {
        // After base deletion, _IsPut is cleared so Update no longer re-runs Put. Then every
        // bridge container this block holds is destroyed, which in Unity also destroys its child
        // pieces.
        base.OnDelete();

        // ブリッジ削除
        _IsPut = false;
        foreach (GameObject bridge in _BridgeManaged)
        {
            Destroy(bridge);
        }
    }

    //===========================================================
    // <summary>四方に光の道を探索（トンネル）</summary>
    // <param name="x0">起点X座標</param>
    // <param name="y0">起点Y座標</param>
    // <param name="h0">起点H座標</param>
    // <param name="x1">X座標</param>
    // <param name="y1">Y座標</param>
    // <param name="h1">H座標</param>
    // <param name="left">X座標が左かどうか</param>
    //===========================================================
    private void SearchLightBlockForTunnel(int x0, int y0, int h0, int x1, int y1, int h1, bool left)
    {
        // Searches beyond a tunnel: from the tunnel position (x1, y1, h1) it scans toward index 0,
        // along y when left is true and along x otherwise. On finding a light block it lays two
        // segments into one shared container: one on the tunnel side and one from the entry edge
        // back to this block.
        GameObject prefab = Singleton<PartsPrefabManager>.Instance.Get(Define.Parts.LightBridge);
        System.Action<int,int,int,Transform> Create = (xx, yy, hh, parent) =>
        {
            var bridge = Instantiate(prefab, new Vector3(xx, hh * 0.5f, yy), Quaternion.identity);
            bridge.transform.parent = parent;
            PartsBase parts = bridge.GetComponent<PartsBase>();
            parts.Set(xx, yy, hh);
            parts.SetData.IsDummy = true;
            Singleton<GameManager>.Instance.AddObject(parts.SetData);
        };

        System.Func<int,int,int,bool> func = (x,y,h) =>
        {
            if (Singleton<GameManager>.Instance.IsSetObject(x, y, h) == true)
            {
                var data = Singleton<GameManager>.Instance.GetParts(x, y, h);
                if (data.Parts == Define.Parts.LightBlock && data.Object != null)
                {
                    PartsLightBlock block = data.Object.GetComponent<PartsLightBlock>();
                    if (block != null)
                    {
                        GameObject bridgeLine = new GameObject();
                        bridgeLine.name = Define.GO_NAME_PARTS_LIGHT_BRIDGE;
                        GameObject fixedObj = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
                        bridgeLine.transform.parent = fixedObj.transform;
                        _BridgeManaged.Add(bridgeLine);
                        block._BridgeManaged.Add(bridgeLine);

                        // Tunnel-side pieces fill from one before the tunnel coordinate down to
                        // just past the found block; for example y1=5 with the block at y=2 gives
                        // y=4 and 3.
                        if (left == true)
                        {
                            for (int yy = y1 - 1; yy > y; --yy)
                                Create(x1, yy, h1, bridgeLine.transform);
                        }
                        else
                        {
                            for (int xx = x1 - 1; xx > x; --xx)
                                Create(xx, y1, h1, bridgeLine.transform);
                        }

                        // 繋げる
                        if (SetData.x == x0)
                        {
                            // Entry-side pieces run from one before the edge coordinate back to
                            // just past this block; for example the up edge with this block at y=3
                            // fills FLOOR_Y-1 down to 4.
                            for (int yy = y0 - 1; yy > SetData.y; --yy)
                                Create(SetData.x, yy, SetData.h, bridgeLine.transform);
                        }
                        else if (SetData.y == y0)
                        {
                            for (int xx = x0 - 1; xx > SetData.x; --xx)
                                Create(xx, SetData.y, SetData.h, bridgeLine.transform);
                        }
                    }
                }
                // As in SearchLightBlock, any occupied cell stops the scan whether or not a bridge
                // was built.
                return true;
            }
            return false;
        };

        // When left is true the scan goes down in y along column x1; otherwise it goes down in x
        // along row y1.
        if (left == true)
        {
            for (int y = y1 - 1; y >= 0; --y)
            {
                if (func(x1, y, h1) == true)
                    break;
            }
        }
        else
        {
            for (int x = x1 - 1; x >= 0; --x)
            {
                if (func(x, y1, h1) == true)
                    break;
            }
        }
    }
}
