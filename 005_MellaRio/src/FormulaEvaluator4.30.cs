internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Evaluates one engineering-function node. It first evaluates the first argumentCount children
	/// through xgw and keeps their results as strings, then looks up the node's name in a shared
	/// table in LookupTables.bchp to get an index 0–17, and finally calls the matching
	/// EngineeringFunctions method with those strings. A null name or one missing from the table
	/// gives null. Cases 0, 2 and 13 evaluate the second child again to turn it into a number.
	/// </summary>
	private object EvaluateFunction(RecordNode node, Cell4 cell, int argumentCount)
	{
		string[] texts = new string[argumentCount];
		for (int index = 0; index < argumentCount; index = index + 1)
		{
			// Children are evaluated in order. If the first argument is an error, that error is
			// returned before the second argument is evaluated.
			object argument = xgw((RecordNode)node.Children[index], cell);
			if (argument == null)
			{
				// A null result is passed on as empty text rather than ending the evaluation.
				texts[index] = "";
				continue;
			}
			if (argument is ErrorValue)
			{
				return argument;
			}
			texts[index] = argument.ToString();
		}
		string name = node.Name;
		// This check runs before the lookup because Dictionary.TryGetValue throws on a null key.
		if (name == null)
		{
			return null;
		}
		// The table is built on the first call and reused after that. Its 18 keys map to indexes
		// 0–17, one for each switch case, and Add throws if two keys are equal.
		if (LookupTables.bchp == null)
		{
			System.Collections.Generic.Dictionary<string, int> functionIndexes = new System.Collections.Generic.Dictionary<string, int>(18);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22db\u22c7\u2291\u228b\u22db\u22c7", 15), 0);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22fe\u226f\u22da\u22dc\u228a", 15), 1);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e0\u22e0\u22ca\u2288\u2299\u2295\u22ff\u22df\u22dd\u2299\u22da\u22d7\u22d3\u2294\u22cf\u22d8", 15), 2);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e2\u228c\u228f\u22fd", 15), 3);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e8\u228a\u22fd\u228a\u22da\u22d9\u22d5\u2294\u22d7\u22ca", 15), 4);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e8\u228a\u22fd\u228a\u22da\u22d9\u22a6\u22dc\u22da", 15), 5);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u228b\u22c7\u228d\u228b", 15), 6);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22c7\u22ea\u228a\u22db\u22c7", 15), 7);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22f2\u22d5\u2294", 15), 8);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22db\u22c7\u2286\u22d5\u2295\u2294", 15), 9);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22da\u22e9", 15), 10);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22db\u22c7\u2291\u228b", 15), 11);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e9\u22d6\u22fc\u22dc\u228a", 15), 12);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22db\u22d5\u22d9", 15), 13);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22db\u22c6\u2291\u2287", 15), 14);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22e3\u22da\u22fe\u22dd\u22d5", 15), 15);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22f2\u22da\u22d9\u22e2\u228a\u22d9\u22d5\u2294\u22db", 15), 16);
			functionIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u22f4\u22da\u22d9\u22e2\u228a\u22d9\u22d5\u2294\u22db", 15), 17);
			LookupTables.bchp = functionIndexes;
		}
		int functionIndex;
		// The default string comparer is case-sensitive, so the name must match a key exactly.
		if (!LookupTables.bchp.TryGetValue(name, out functionIndex))
		{
			return null;
		}
		switch (functionIndex)
		{
		case 0:
		{
			// With only one child, the unpadded conversion is used. A second child supplies the
			// places count.
			if (node.Children.Count <= 1)
			{
				return EngineeringFunctions.HexToBinary(texts[0]);
			}
			// The second child is evaluated again instead of read from texts, so amjs gets the raw
			// value rather than its string.
			object places = xgw((RecordNode)node.Children[1], cell);
			if (places == null)
			{
				// An empty places argument counts as zero.
				places = 0d;
			}
			else
			{
				places = ValueConverter.amjs(Context, places, false);
				if (places is ErrorValue)
				{
					return places;
				}
			}
			// The cast to int truncates toward zero. For example, places of 3.9 becomes 3.
			return EngineeringFunctions.HexToBinaryPadded(texts[0], (int)ValueConverter3.ToDouble(places));
		}

		case 1:
			return EngineeringFunctions.HexToDecimal(texts[0]);

		case 2:
		{
			if (node.Children.Count <= 1)
			{
				return EngineeringFunctions.HexToOctal(texts[0]);
			}
			// Same as case 0: the second child is evaluated again and converted to a number.
			object places = xgw((RecordNode)node.Children[1], cell);
			if (places == null)
			{
				// An empty places argument counts as zero, as in case 0.
				places = 0d;
			}
			else
			{
				places = ValueConverter.amjs(Context, places, false);
				if (places is ErrorValue)
				{
					return places;
				}
			}
			return EngineeringFunctions.HexToOctalPadded(texts[0], (int)ValueConverter3.ToDouble(places));
		}

		case 3:
			return EngineeringFunctions.ComplexModulus(texts[0]);

		case 4:
			return EngineeringFunctions.ComplexArgument(texts[0]);

		case 5:
			return EngineeringFunctions.ComplexPower(texts[0]);

		case 6:
			return EngineeringFunctions.ComplexExponential(texts[0]);

		case 7:
			return EngineeringFunctions.ComplexTangent(texts[0]);

		case 8:
			// The first two text arguments are passed in their original order.
			return EngineeringFunctions.SubtractComplexNumbers(texts[0], texts[1]);

		case 9:
			return EngineeringFunctions.ComplexInverse(texts[0]);

		case 10:
			return EngineeringFunctions.ComplexSquareRoot(texts[0]);

		case 11:
			return EngineeringFunctions.ComplexLog10(texts[0]);

		case 12:
			return EngineeringFunctions.ComplexLog2(texts[0]);

		case 13:
		{
			// The scalar comes from the second child, evaluated again like the places count in
			// case 0.
			object factor = xgw((RecordNode)node.Children[1], cell);
			if (factor == null)
			{
				// In this branch factor holds a boxed double, so the cast below works.
				factor = 0d;
			}
			else
			{
				factor = ValueConverter.amjs(Context, factor, false);
				if (factor is ErrorValue)
				{
					return factor;
				}
			}
			return EngineeringFunctions.MultiplyComplexByScalar(texts[0], (double)factor);
		}

		case 14:
			return EngineeringFunctions.ComplexConjugate(texts[0]);

		case 15:
			return EngineeringFunctions.ComplexCosine(texts[0]);

		case 16:
			return EngineeringFunctions.ComplexSine(texts[0]);

		case 17:
			return EngineeringFunctions.AddComplexNumbers(texts[0], texts[1]);

		// This is reached only if the table holds an index that has no case here.
		default:
			return null;
		}
	}
}
