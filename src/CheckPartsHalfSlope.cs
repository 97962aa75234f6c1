/// <summary>ハーフ傾斜床の配置チェック</summary>
public class CheckPartsHalfSlope : CheckPartsBase
{
    /// <summary>
    /// Uses every default of the base: one level high, footing from the floor or a flat part.
    /// </summary>
    protected override Define.Parts Kind => Define.Parts.HalfSlope;
}
