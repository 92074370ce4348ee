/*
 * Supplies formula tokens as a Ptg array through GetTokens.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;

internal interface IPtgSource
{
    Ptg[] GetTokens();    
}
