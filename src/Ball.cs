/*
 * Moves the ball cell by cell across a grid by swapping delegates. _Move chooses the overall mode:
 * rolling, falling, tunnel, restart fade or goal. While rolling, _MovingBehavior is the per-frame
 * motion taken from the part in the current cell. Each frame CheckMoving compares the position
 * with cell X,Y. On leaving the cell, the old part's exit and reset callbacks run and the next
 * cell decides the new behavior. A stalled, stopped or fallen ball goes through SetRestart, which
 * fades the material and then reports GameManager.OnFailed.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Top-level mode run by Update; it stays null until StartBall, so the ball stays still before
    /// that.
    /// </summary>
    private System.Action _Move;
    /// <summary>
    /// Motion supplied by the part under the ball, or one of this class's own moves; CheckMoving
    /// replaces it on each cell change.
    /// </summary>
    private System.Action<Ball> _MovingBehavior;

    /// <summary>X</summary>
    public int X;
    /// <summary>Y</summary>
    public int Y;
    /// <summary>
    /// Level the ball is on, used with X and Y for every GameManager lookup.
    /// </summary>
    public int H;
    /// <summary>
    /// Level used for look-ahead tests while still inside a cell; reset to H on every cell change.
    /// </summary>
    public int NextH;
    /// <summary>進行方向</summary>
    public Define.Direction Dir;

    /// <summary>内部パラメータ用・可変可</summary>
    [System.NonSerialized] public float Speed = Define.BALL_DEFAULT_SPEED;
    /// <summary>内部パラメータ用・可変可</summary>
    [System.NonSerialized] public float Gravity = Define.BALL_GRAVITY;
    /// <summary>内部パラメータ用・可変可</summary>
    public float Radius = 0.35f;

    /// <summary>内部パラメータ用・可変可</summary>
    [System.NonSerialized] public float RestartSec = 1f;
    /// <summary>内部パラメータ用・可変可</summary>
    [System.NonSerialized] public float Friction = Define.BALL_DECELERATION;
    /// <summary>内部パラメータ用・可変可</summary>
    public float Trans;
    /// <summary>
    /// Height y at which the current fall ends; -5 means the ball drops off the board.
    /// </summary>
    private float _FallH;
    private float _RestartTimer;
    /// <summary>
    /// Tunnel index from IsTunnel, handed to SetTunnelPos when the ball leaves the tunnel.
    /// </summary>
    private int _EnterTunnelIndex;
    /// <summary>
    /// When true, CheckMoving re-resolves the current cell as if a border had been crossed, then
    /// clears the flag.
    /// </summary>
    [System.NonSerialized] public bool IsChange;
    /// <summary>メッシュ</summary>
    private Transform _Mesh;
    private Vector3 _OldPos;

    /// <summary>
    /// Exit callback of the current part, called once when the ball leaves its cell.
    /// </summary>
    private System.Action<Ball> _MoveExit;

    /// <summary>向き別角度</summary>
    private float[] _Angle = new float[]
    {
        180f,
        270f,
        0f,
        90f,
    };

    /// <summary>
    /// Time spent moving slower than 0.3 units per second; five seconds of it triggers a restart.
    /// </summary>
    private float _ResetTimer;
    /// <summary>
    /// Material asset loaded for the failure fade; only set once SetRestart runs.
    /// </summary>
    private Material _Mat;

    /// <summary>リセットギミック</summary>
    private System.Action _ResetGimmick;

    [System.NonSerialized]public Define.ElevatorDirection ElevatorDir;

    // Use this for initialization
    void Start()
    {
        // The first move is straight ahead with no deceleration, until CheckMoving finds the first
        // part.
        _MovingBehavior = MoveStart;
        // The first child is the mesh that is spun to show rolling.
        _Mesh = transform.GetChild(0);
        _OldPos = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Facing is rebuilt from Dir each frame before movement, so Translate always moves along
        // the current direction.
        UpdateRotation();
        if (_Move != null)
            _Move();
        if (_Mesh != null)
        {
            // Spins at Speed×180 degrees per second (speed 2 gives 360°/s), and only when the
            // position changed since last frame.
            if (Vector3.Distance(this.transform.position, _OldPos) > 0f)
            {
                _Mesh.Rotate((Speed * 180) * Time.deltaTime, 0f, 0f);
            }
        }
        // Clamped after moving, so this frame's step may still have used a higher speed.
        if (Speed > Define.MAX_BALL_SPPED)
            Speed = Define.MAX_BALL_SPPED;
        _OldPos = this.transform.position;
    }

    public void OnDestroy()
    {
        // _Mat is the material asset itself, so its faded alpha is restored to 1 when the ball is
        // destroyed.
        if(_Mat != null)
        {
            var col = _Mat.color;
            col.a = 1;
            _Mat.color = col;
        }
    }

    public void StartBall()
    {
        _Move = MoveMain;
        // NextH must match H before the first look-ahead in CheckMoving.
        NextH = H;
        UpdateRotation();
    }

    public void OnGoal()
    {
        _Move = MoveGoal;
    }

    void MoveMain()
    {
        if (_MovingBehavior != null)
        {
            _MovingBehavior(this);
            // After a cell change, the new cell's behavior runs again in the same frame with the
            // updated facing, so no frame is spent on the old part's motion.
            if (CheckMoving())
            {
                if (_MovingBehavior != null)
                {
                    UpdateRotation();
                    _MovingBehavior(this);
                }
            }
        }
        // Moving less than 0.3 units per second counts as stuck; at 60 fps that is under 0.005 per
        // frame.
        if (Vector3.Distance(this.transform.position, _OldPos) < 0.3f * Time.deltaTime)
        {
            _ResetTimer += Time.deltaTime;
            if (_ResetTimer >= 5.0f)
            {
                SetRestart();
            }
        }
        else
        {
            _ResetTimer = 0f;
        }
    }

    void MoveGoal()
    {
    }

    /// <summary>
    /// Cell X spans x from X to X+1, and likewise Y on z. Returns true when the ball entered
    /// another cell this frame, or when a neighbour wall reversed it.
    /// </summary>
    bool CheckMoving()
    {
        bool ret = false; //移動中のブロックに行き着いたか
        float overshoot = 0f;
        if (this.transform.position.x <= X)
        {
            X--;
            ret = true;
            // overshoot is how far past the border the ball went. Example: with X=4 and x=3.97, X
            // becomes 3 and overshoot is 0.03. If both axes cross, the z value wins.
            overshoot = X + 1 - transform.position.x;
        }
        else if (this.transform.position.x >= X + 1)
        {
            X++;
            ret = true;
            overshoot = transform.position.x - X;
        }
        if (this.transform.position.z <= Y)
        {
            Y--;
            ret = true;
            overshoot = Y + 1 - transform.position.z;
        }
        else if (this.transform.position.z >= Y + 1)
        {
            Y++;
            ret = true;
            overshoot = transform.position.z - Y;
        }

        //パーツ変更
        if (ret || IsChange)
        {
            // The old part's exit and reset run before the new cell is looked up, so the old part
            // is restored before new delegates are installed.
            IsChange = false;
            _MovingBehavior = null;

            //退場通知
            if (_MoveExit != null)
            {
                _MoveExit(this);
                _MoveExit = null;
            }

            if (_ResetGimmick != null)
            {
                _ResetGimmick();
                _ResetGimmick = null;
            }
            NextH = H;
            {
                //ゴールチェック
                PartsGoal goal = GameManager.Instance.GetGoal(X, Y, H);
                // A goal in the cell takes priority over every other part.
                if (goal != null)
                {
                    _MovingBehavior = goal.MoveBall;
                    _ResetGimmick = goal.Reset;
                    _MoveExit = goal.ExitMoveBall;
                }
                //最下層チェック
                else if(H==0 && !GameManager.Instance.IsFloor(X,Y))
                {
                    // On the ground level with no floor tile, the ball falls to y -5, below the
                    // board.
                    _Move = MoveFall;
                    _FallH = -5f;
                }
                else
                {
                    // Lookup order: a part at H first, then at H-1. An H-1 entry without an Object
                    // that is a slope, block or elevator is resolved from the part at H-2.
                    GameManager.SetData parts = GameManager.Instance.GetParts(X, Y, H);
                    //ブロックチェック
                    if (parts != null && parts.Object != null)
                    {
                        PartsBase ins = parts.Object.GetComponent<PartsBase>();
                        _MovingBehavior = ins.MoveBall;
                        _ResetGimmick = ins.Reset;
                        _MoveExit = ins.ExitMoveBall;
                    }
                    else
                    {
                        parts = GameManager.Instance.GetParts(X, Y, H - 1);
                        if (parts != null)
                        {
                            if (parts.Object == null)
                            {
                                // Any other part kind with no Object leaves the behavior unset, so
                                // the fallbacks below apply.
                                switch (parts.Parts)
                                {
                                    case Define.Parts.Slope:
                                    case Define.Parts.Block:
                                    case Define.Parts.Elevator:
                                        parts = GameManager.Instance.GetParts(X, Y, H - 2);
                                        if (parts != null)
                                        {
                                            PartsBase ins = parts.Object.GetComponent<PartsBase>();
                                            _MovingBehavior = ins.MoveBall;
                                            _ResetGimmick = ins.Reset;
                                            _MoveExit = ins.ExitMoveBall;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                PartsBase ins = parts.Object.GetComponent<PartsBase>();
                                _MovingBehavior = ins.MoveBall;
                                _ResetGimmick = ins.Reset;
                                _MoveExit = ins.ExitMoveBall;
                            }
                        }
                    }

                }
                //直進
                if (_MovingBehavior == null)
                {
                    // No part was found, so no overshoot carries over. Ground level rolls
                    // straight; a tunnel entrance switches to MoveTunnel; a board edge reverses
                    // direction; otherwise the ball falls.
                    overshoot = 0;
                    if (H == 0)
                    {
                        _MovingBehavior = MoveStraight;
                    }
                    else if (GameManager.Instance.IsTunnel(X, Y, H) != -1)
                    {
                        // IsTunnel returns -1 when there is no tunnel, otherwise the index later
                        // given to SetTunnelPos.
                        _EnterTunnelIndex = GameManager.Instance.IsTunnel(X, Y, H);
                        Trans = 0f;
                        _Move = MoveTunnel;
                        H = NextH;
                    }
                    else if (IsWall())
                    {
                        Dir = Define.ReverseDirection(Dir);
                        _MovingBehavior = MoveStraight;
                    }
                    else
                    {
                        _Move = MoveFall;
                        //下層を確認
                        bool isCheck = false;
                        // Scans downward for the first occupied level h and ends the fall at y =
                        // h×0.5+0.5. For example, a part at h=2 stops the ball at 1.5.
                        for (int h = H - 1; h >= 0; --h)
                        {
                            GameManager.SetData p = GameManager.Instance.GetParts(X, Y, h);
                            if (p != null)
                            {
                                isCheck = true;
                                _FallH = (h * 0.5f) + 0.5f;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            // Level -2 is checked for a switch block; when one is there, the fall
                            // ends at y 0.
                            GameManager.SetData p = GameManager.Instance.GetParts(X, Y, -2);
                            if (   p != null 
                                && p.Object != null 
                                && p.Object.GetComponent<PartsSwitchBlock>() != null)
                            {
                                isCheck = true;
                                _FallH = 0f;
                            }
                        }
                        if (!isCheck && !GameManager.Instance.IsFloor(X, Y))
                        {
                            _FallH = -5f;
                        }
                    }
                }
            }
            // Trans carries into the new cell the distance already travelled past the border.
            Trans = overshoot;
        }

        //カーブ中の動作
        else
        {
            // Still inside the same cell: the neighbour in the travel direction at level NextH is
            // tested once the ball's edge reaches the border. With Radius 0.35 moving Right from
            // X=2, that happens at x 2.65.
            int _X = X;
            int _Y = Y;
            int _H = NextH;
            bool checkNeighbour = false;
            //位置取得
            switch (Dir)
            {
                case Define.Direction.Down:
                    if (this.transform.position.z <= Y + Radius)
                    {
                        _Y--;
                        checkNeighbour = true;
                    }
                    break;
                case Define.Direction.Up:
                    if (this.transform.position.z >= (Y + 1f) - Radius)
                    {
                        _Y++;
                        checkNeighbour = true;
                    }
                    break;
                case Define.Direction.Right:
                    if (this.transform.position.x >= (X + 1f) - Radius)
                    {
                        _X++;
                        checkNeighbour = true;
                    }
                    break;
                case Define.Direction.Left:
                    if (this.transform.position.x <= X + Radius)
                    {
                        _X--;
                        checkNeighbour = true;
                    }
                    break;
            }

            if (checkNeighbour)
            {
                //Upperエレベーターは移動しない
                GameManager.SetData parts = GameManager.Instance.GetParts(X, Y, NextH);
                // An Upper elevator in the current cell cancels the look-ahead, so the neighbour
                // is neither tested as a wall nor entered as a tunnel.
                if (parts != null && parts.Object != null)
                {
                    PartsElevator elv = parts.Object.GetComponent<PartsElevator>();
                    if (elv != null && elv.Type == PartsElevator.SetType.Upper)
                    {
                        checkNeighbour = false;
                    }
                }
            }

            //物理壁チェック
            if (checkNeighbour)
            {
                GameManager.SetData parts = GameManager.Instance.GetParts(_X, _Y, _H);
                if (parts != null && parts.Object != null)
                {
                    PartsBase ins = parts.Object.GetComponent<PartsBase>();
                    if (ins != null)
                    {
                        // The neighbour part decides whether it blocks this ball. Returning true
                        // makes MoveMain re-run the behavior with the reversed facing.
                        if(ins.IsWall(this))
                        {
                            Dir = Define.ReverseDirection(Dir);
                            if (_MovingBehavior == MoveStart)
                                _MovingBehavior = MoveStraight;
                            ret = true;
                        }
                    }
                }
                else if(GameManager.Instance.IsTunnel(_X,_Y,_H)!=-1)
                {
                    // A tunnel next door is entered as soon as the ball's edge touches the border,
                    // without waiting for a cell change.
                    _EnterTunnelIndex = GameManager.Instance.IsTunnel(_X, _Y, _H);
                    Trans = 0f;
                    _Move = MoveTunnel;
                    H = NextH;
                }
                else
                {
                    // With no neighbour part or tunnel, the ball reverses only at the outer board
                    // boundary.
                    if (IsWall())
                    {
                        Dir = Define.ReverseDirection(Dir);
                    }
                }
            }
        }
        return ret;
    }
    void MoveStart(Ball ball)
    {
        // Moves forward at Speed with no deceleration.
        ball.transform.Translate(0f, 0f, ball.Speed * Time.deltaTime);
    }

    void MoveFall()
    {
        // Translate works in local space, so the ball keeps moving forward at half speed while
        // Gravity per second moves it vertically. It is snapped to _FallH on reaching it, then
        // restarts.
        this.transform.Translate(0f, this.Gravity * Time.deltaTime, this.Speed * 0.5f * Time.deltaTime);
        if (this.transform.position.y <= _FallH)
        {
            this.transform.position = new Vector3(this.transform.position.x, _FallH, this.transform.position.z);
            SetRestart();
        }
    }

    void MoveStraight(Ball ball)
    {
        Deceleration();
        ball.transform.Translate(0f, 0f, ball.Speed * Time.deltaTime);
    }

    void MoveBallRestart()
    {
        _RestartTimer += Time.deltaTime;
        if (_Mat != null)
        {
            var col = _Mat.color;
            // Alpha falls linearly from 1 to 0 over RestartSec; 0.25 s into a 1 s restart gives
            // 0.75.
            col.a = 1f - (_RestartTimer / RestartSec);
            _Mat.color = col;
        }
        if (_RestartTimer > RestartSec)
        {
            // The mode changes before reporting, so the part reset and OnFailed each run exactly
            // once.
            _Move = MoveBallRestartEnd;
            _RestartTimer = 0;
            if (_ResetGimmick != null)
            {
                _ResetGimmick();
                _ResetGimmick = null;
            }
            GameManager.Instance.OnFailed();
        }
    }

    void MoveBallRestartEnd()
    {

    }

    /// <summary>
    /// トンネル上移動
    /// </summary>
    void MoveTunnel()
    {
        float move = this.Speed * Time.deltaTime;
        Trans += move;
        // Trans measures distance inside the tunnel. After 1 unit the ball is placed by
        // GameManager and resumes main movement with MoveStart.
        this.transform.Translate(0f, 0f, move);
        if (Trans >= 1.0f)
        {
            GameManager.Instance.SetTunnelPos(_EnterTunnelIndex, this);
            _Move = MoveMain;
            _MovingBehavior = MoveStart;
        }
    }

    /// <summary>
    /// 向き更新
    /// </summary>
    void UpdateRotation()
    {
        // _Angle is indexed by Dir's integer value, so the enum order must match the four angles.
        this.transform.rotation = Quaternion.Euler(0f, _Angle[(int)Dir], 0f);
    }

    public void SetRestart()
    {
        // The mode switches first. If the mesh child or its renderer is missing, the timed restart
        // and OnFailed still happen, but without the material swap, effect and sound.
        _Move = MoveBallRestart;

        _Mat = Resources.Load(Define.MAT_BALL_FAILED) as Material;

        var modelParent = transform.Find("mesh");
        if (modelParent == null) return;

        var meshRenderer = modelParent.GetComponent<MeshRenderer>();
        if (meshRenderer == null) return;

        meshRenderer.material = _Mat;
        var col = _Mat.color;
        col.a = 1;
        _Mat.color = col;

        //エフェクト追加
        var obj = (GameObject)Resources.Load(Define.EFT_BALL_FAILED);
        // The effect is created at the origin and then placed relative to the ball, so its prefab
        // offset becomes an offset from the ball.
        var go = Instantiate(obj, Vector3.zero, Quaternion.identity);
        var pos = go.transform.position;
        var rot = go.transform.rotation;
        go.transform.parent = transform;
        go.transform.position = transform.position + pos;
        go.transform.rotation = rot;

        SoundManager.Instance.PlaySe(SoundManager.Se.Failed);
    }

    /// <summary>
    /// 壁チェック
    /// </summary>
    bool IsWall()
    {
        // The board spans 0 to FLOOR_X on x and 0 to FLOOR_Y on z. A wall is the ball's edge
        // reaching the side it is heading toward.
        if ((Dir == Define.Direction.Right && this.transform.position.x >= Define.FLOOR_X - Radius)
            || (Dir == Define.Direction.Left && this.transform.position.x <= Radius)
            || (Dir == Define.Direction.Down && this.transform.position.z <= Radius)
            || (Dir == Define.Direction.Up && this.transform.position.z >= Define.FLOOR_Y - Radius)
            )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 減速チェック
    /// </summary>
    public void Deceleration()
    {
        // Friction is added per second, so a negative value slows the ball. A speed below zero is
        // clamped to 0 and counts as a failure.
        this.Speed += Friction * Time.deltaTime;
        if(this.Speed<0)
        {
            this.Speed = 0;
            SetRestart();
        }
    }
}
