/*
 * Formula source that can also build a Ptg from a rectangular area.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Drawing;
internal interface IPtgConverter : IFormulaBase, IPtgSource
{
	Ptg CreatePtg(Rectangle area);
}
