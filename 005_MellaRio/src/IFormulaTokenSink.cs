/// <summary>
/// Receives a whole array of formula Ptg tokens through a write-only property.
/// </summary>
internal interface IFormulaTokenSink
{
    MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Tokens { set; }
}
