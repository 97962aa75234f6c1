/// <summary>四角床の配置チェック（2段）</summary>
public class CheckPartsBlock : CheckPartsBase
{
    protected override Define.Parts Kind => Define.Parts.Block;
    /// <summary>
    /// The block fills levels h and h + 1, so both must be free.
    /// </summary>
    protected override bool Tall => true;
}
