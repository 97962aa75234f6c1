/// <summary>ライトブロックの配置チェック</summary>
public class CheckPartsLightBlock : CheckPartsBase
{
    /// <summary>
    /// Uses every default of the base: one level high, footing from the floor or a flat part.
    /// </summary>
    protected override Define.Parts Kind => Define.Parts.LightBlock;
}
