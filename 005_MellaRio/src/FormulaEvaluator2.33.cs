/*
 * Dispatches a formula function call to an EngineeringFunctions routine. Each argument node is
 * passed through aaqy with the cell and turned into a string. The function name from rau is then
 * mapped to an index through a shared table built on first use, and a switch forwards the strings
 * to the routine chosen by that index. An ErrorValue from any argument is returned at once, and a
 * null or unknown name yields null. The width and power cases evaluate their second node again to
 * get a number rather than text.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
	private object EvaluateFunction(FormulaNode node, CellValue8 cell, int argumentCount)
	{
		int decodeKey = 1;
		// There is one string per argument, and argumentCount indexes node.rat() directly, so it
		// must not exceed that list's count.
		string[] arguments = new string[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			object argument = aaqy((FormulaNode)node.rat()[index], cell);
			// A null argument becomes an empty string so the routines always receive non-null
			// text.
			if (argument == null)
			{
				arguments[index] = "";
				continue;
			}
			// The first error stops evaluation of the remaining arguments and is returned
			// unchanged as the function's result.
			if (argument is ErrorValue)
			{
				return argument;
			}
			arguments[index] = argument.ToString();
		}
		string functionName = node.rau();
		if (functionName == null)
		{
			return null;
		}
		// The table is built only while LookupTables2.bciu is null and is then stored there, so
		// later calls reuse it; its entries map to case indices 0 through 17.
		if (LookupTables2.bciu == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(18);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 0);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 1);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 2);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 3);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 4);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 5);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 6);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 7);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 8);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 9);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 10);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 11);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 12);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 13);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 14);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 15);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 16);
			dictionary.Add(RecordTableEnumerator.b("", decodeKey), 17);
			LookupTables2.bciu = dictionary;
		}
		if (!LookupTables2.bciu.TryGetValue(functionName, out var functionIndex))
		{
			return null;
		}
		switch (functionIndex)
		{
		case 0:
		{
			// With a single argument node the conversion without a width is used; otherwise the
			// second node supplies the width.
			if (node.rat().Count <= 1)
			{
				return EngineeringFunctions.HexToBinary(arguments[0]);
			}
			object places = aaqy((FormulaNode)node.rat()[1], cell);
			if (places == null)
			{
				places = 0.0;
			}
			else
			{
				// The width goes through ValueConverter.amix, and if that yields an ErrorValue it
				// is returned instead of calling the routine.
				places = ValueConverter.amix(Context, places, false);
				if (places is ErrorValue)
				{
					return places;
				}
			}
			// The cast to int truncates, so a width of 3.9 becomes 3.
			return EngineeringFunctions.HexToBinaryPlaces(arguments[0], (int)ValueConverter4.ToDouble(places));
		}
		case 1:
			return EngineeringFunctions.HexToDecimal(arguments[0]);
		case 2:
		{
			if (node.rat().Count <= 1)
			{
				return EngineeringFunctions.HexToOctal(arguments[0]);
			}
			object places = aaqy((FormulaNode)node.rat()[1], cell);
			if (places == null)
			{
				places = 0.0;
			}
			else
			{
				places = ValueConverter.amix(Context, places, false);
				if (places is ErrorValue)
				{
					return places;
				}
			}
			return EngineeringFunctions.HexToOctalPlaces(arguments[0], (int)ValueConverter4.ToDouble(places));
		}
		case 3:
			return EngineeringFunctions.ComplexSquareRoot(arguments[0]);
		case 4:
			return EngineeringFunctions.GetComplexImaginary(arguments[0]);
		case 5:
			return EngineeringFunctions.ComplexConjugate(arguments[0]);
		case 6:
			return EngineeringFunctions.ComplexCotangent(arguments[0]);
		case 7:
			return EngineeringFunctions.ComplexTan(arguments[0]);
		case 8:
			return EngineeringFunctions.DivideComplex(arguments[0], arguments[1]);
		case 9:
			return EngineeringFunctions.ComplexExp(arguments[0]);
		case 10:
			return EngineeringFunctions.ComplexLn(arguments[0]);
		case 11:
			return EngineeringFunctions.ComplexLog10(arguments[0]);
		case 12:
			return EngineeringFunctions.ComplexLog2(arguments[0]);
		case 13:
		{
			// The exponent is evaluated again from the second node as a value, not taken from the
			// string in arguments[1].
			object power = aaqy((FormulaNode)node.rat()[1], cell);
			if (power == null)
			{
				power = 0.0;
			}
			else
			{
				power = ValueConverter.amix(Context, power, false);
				if (power is ErrorValue)
				{
					return power;
				}
			}
			return EngineeringFunctions.ComplexPower(arguments[0], (double)power);
		}
		case 14:
			return EngineeringFunctions.GetComplexReal(arguments[0]);
		case 15:
			return EngineeringFunctions.ComplexSin(arguments[0]);
		case 16:
			return EngineeringFunctions.ComplexCos(arguments[0]);
		case 17:
			return EngineeringFunctions.SubtractComplex(arguments[0], arguments[1]);
		// The table holds only indices 0 through 17, so a successful lookup never lands here.
		default:
			return null;
		}
	}
}
