/// <summary>傾斜床の配置チェック（2段）</summary>
public class CheckPartsSlope : CheckPartsBase
{
    protected override Define.Parts Kind => Define.Parts.Slope;
    /// <summary>
    /// The slope fills levels h and h + 1, so both must be free.
    /// </summary>
    protected override bool Tall => true;
}
