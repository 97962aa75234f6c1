/// <summary>ベルトコンベアーの配置チェック</summary>
public class CheckPartsConveyor : CheckPartsBase
{
    /// <summary>
    /// This panel places parts of kind Dash, one level high.
    /// </summary>
    protected override Define.Parts Kind => Define.Parts.Dash;
}
