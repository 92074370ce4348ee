using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Exposes a settable array of formula Ptg tokens.
/// </summary>
internal interface ITokenHolder
{
	Ptg[] Tokens { get; set; }
}
