/// <summary>エレベーターの配置チェック（2段）</summary>
public class CheckPartsElevator : CheckPartsBase
{
    protected override Define.Parts Kind => Define.Parts.Elevator;
    protected override bool Tall => true;

    // エレベーターの上にも置ける（上載せのPrefab）
    protected override bool IsBase(int x, int y, int h) => base.IsBase(x, y, h) || Param(x, y, h) > 0;
    /// <summary>
    /// Returns 1 when the level below holds an elevator. That picks the upper prefab, and the
    /// IsBase override above accepts the cell as footing. For example, h = 2 on top of an elevator
    /// at level 1.
    /// </summary>
    protected override int Param(int x, int y, int h) => Singleton<GameManager>.Instance.GetPartsFromSetObject(x, y, h - 1) == Define.Parts.Elevator ? 1 : 0;
}
