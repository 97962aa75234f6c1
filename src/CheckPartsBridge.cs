/// <summary>
/// 橋の配置チェック：同じ高さの隣に支えられる所だけ
/// （PartsBridge.CheckDeleteObjectFooting の足場判定を、その場に橋があるとして行う）
/// </summary>
public class CheckPartsBridge : CheckPartsBase
{
    /// <summary>
    /// Index k (0 to 3) or (int)Dir picks one of the four neighbours.
    /// </summary>
    static readonly int[] DX = { 0, 1, 0, -1 }, DY = { 1, 0, -1, 0 };  // Down, Left, Up, Right の隣
    /// <summary>
    /// _Flag marks the cells reached for this test. _X, _Y and _H are the candidate cell, which
    /// Spread treats as filled.
    /// </summary>
    bool[,] _Flag;
    int _X, _Y, _H;

    protected override Define.Parts Kind => Define.Parts.Bridge;

    /// <summary>
    /// Seeds are all the non-bridge parts at level h that stand on something. Marking then spreads
    /// through filled cells at that level. For example, a half block at (1,1,0) on the floor and a
    /// bridge at (2,1,0) reach a candidate at (3,1,0), so it is accepted.
    /// </summary>
    protected override bool IsBase(int x, int y, int h)
    {
        var gm = Singleton<GameManager>.Instance;
        var seeds = new System.Collections.Generic.List<GameManager.SetData>();
        _Flag = new bool[Define.FLOOR_X, Define.FLOOR_Y];
        _X = x; _Y = y; _H = h;

        // 足場：下に何かある（高さ0は床）橋以外
        for (int i = 0; i < Define.FLOOR_X; i++)
            for (int j = 0; j < Define.FLOOR_Y; j++)
            {
                var d = gm.GetParts(i, j, h);
                if (d != null && d.Parts != Define.Parts.Bridge && (h > 0 ? gm.IsSetObject(i, j, h - 1) : gm.IsFloor(i, j)))
                {
                    _Flag[i, j] = true;
                    seeds.Add(d);
                }
            }
        // 坂は向きの先だけ、他は四方へ広げる
        foreach (var d in seeds)
        {
            // A slope, or an entry of kind None, spreads only into the neighbour its direction
            // points to, not to all four sides.
            if (d.Parts == Define.Parts.Slope || d.Parts == Define.Parts.None)
                Spread(d.x + DX[(int)d.Dir], d.y + DY[(int)d.Dir]);
            else
                Around(d.x, d.y);
        }
        return _Flag[x, y];
    }

    void Around(int x, int y)
    {
        for (int k = 0; k < 4; k++)
            Spread(x + DX[k], y + DY[k]);
    }

    void Spread(int x, int y)
    {
        if (x < 0 || y < 0 || x >= Define.FLOOR_X || y >= Define.FLOOR_Y || _Flag[x, y])
            return;
        // Apart from the candidate cell, marking passes only through cells that hold an object at
        // level _H.
        if ((x != _X || y != _Y) && !Singleton<GameManager>.Instance.IsSetObject(x, y, _H))
            return;
        _Flag[x, y] = true;
        Around(x, y);
    }
}
