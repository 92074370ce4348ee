/*
 * Turns a parsed formula token array into a constant value. Only a single-token expression is
 * evaluated, and only integer, string, number and boolean tokens yield a value; every other case
 * returns null.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;

using MellaRio;

using System;

/// count expression execution
internal class PtgValueEvaluator
{
	/// count the expression result
	public Object EvaluateTokens( Ptg[] Expet, IWorksheet sheet )
	{
		if ( Expet == null || Expet.Length == 0 )
			return null;

		// An expression of more than one token returns null rather than being computed; for
		// example, 1+2 parses to three tokens.
		if ( Expet.Length != 1 )
			return null;

		var expetValue = Expet[ 0 ];
		return EvaluateToken( expetValue, sheet );
	}

	private Object EvaluateToken( Ptg expetValue, IWorksheet sheet )
	{
		Object result = null;

		switch ( expetValue.TokenCode )
		{
			case FormulaToken.tInteger:
				// Integer tokens are cast to double, so a token holding 5 comes back as 5.0.
				result = (double)( expetValue as IntegerToken ).GetValue();
				break;
			case FormulaToken.tStringConstant:
				result = ( expetValue as StringToken ).GetValue();
				break;
			case FormulaToken.tNumber:
				result = ( expetValue as NumberToken ).GetValue();
				break;
			case FormulaToken.tBoolean:
				result = ( expetValue as BooleanToken ).GetValue();
				break;
			// Array and 3D-reference tokens fall through to default and leave the result null.
			case FormulaToken.tMemArray:
			case FormulaToken.tRef3dA:
			case FormulaToken.tArrayV:
			case FormulaToken.tArrayR:
			default:
				{
					break;
				}
		}

		return result;
	}
}
