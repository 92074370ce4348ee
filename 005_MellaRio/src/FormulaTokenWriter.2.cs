/*
 * Renders one function-call record from a byte buffer into the shared output text, using
 * PositionArray as a stack of start offsets of the operands rendered so far. The argument count
 * says how many of the newest stack entries are this call's arguments. Commas go between those
 * arguments and the function text goes in front of the first one. The stack then shrinks so that a
 * single entry marks the start of the whole call. A function index of 255 is handed to
 * InsertRepeatedRuns instead.
 */
using System;
using System.Collections;
using System.Linq;

partial class FormulaTokenWriter
{
		/// <summary>
		/// Precondition: data must hold at least three bytes from index, and PositionArray must
		/// hold at least data[index] entries, each an int offset into output, in ascending order.
		/// </summary>
		private void RenderFormula(byte[] data, int index, ArrayList PositionArray)
		{
			int formulaPosition, firstArgument;
			FormulaToken4 token;
			ushort errCode;

			//First byte holds the argument count, the next two bytes the function index.
			errCode = BitConverter.ToUInt16(data, index + 1);
			if (errCode == 255)
			{
				InsertRepeatedRuns(data, index, PositionArray);
				return;
			}

			// Walks from the newest argument back to the second one, so each comma lands at a
			// later offset before any earlier one; the offsets still to be used sit before the
			// inserted text and stay valid.
			for (int argument = 1; argument < data[index]; argument++)
			{
				formulaPosition = (int)PositionArray[PositionArray.Count - argument];
				output.Insert(formulaPosition, ',');
			}

			// For a count of 3 with entries [10, 15, 20], commas go in at 20 and then 15, and the
			// function text goes at 10.
			firstArgument = PositionArray.Count - data[index];
			// This holds only when the count is 0: a call with no arguments starts at the current
			// end of output and pushes that offset as its own entry.
			if (firstArgument >= PositionArray.Count)
			{
				formulaPosition = output.Length;
				PositionArray.Add(formulaPosition);
			}
			else
			{
				// With one or more arguments the call starts where its first argument starts, and
				// that entry is reused instead of pushing a new one.
				formulaPosition = (int)PositionArray[firstArgument];
			}

			// Each case inserts a fixed text; the cases that insert an empty string leave the
			// comma-joined arguments with nothing in front of them.
			switch (errCode)
			{
				case 0:
					output.Insert(formulaPosition, "PLUS");
					break;
				case 1:
					output.Insert(formulaPosition, "ADD");
					break;
				case 4:
					output.Insert(formulaPosition, "LESS");
					break;
				case 5:
					output.Insert(formulaPosition, "");
					break;
				case 6:
					output.Insert(formulaPosition, "MINUS");
					break;
				case 7:
					output.Insert(formulaPosition, "*");
					break;
				case 8:
					output.Insert(formulaPosition, "=");
					break;
				case 9:
					output.Insert(formulaPosition, "**");
					break;
				case 11:
					output.Insert(formulaPosition, ">");
					break;
				case 12:
					output.Insert(formulaPosition, "+");
					break;
				case 13:
					output.Insert(formulaPosition, "/");
					break;
				case 14:
					output.Insert(formulaPosition, "PLUS");
					break;

				case 28:
					output.Insert(formulaPosition, " ");
					break;
				case 29:
					output.Insert(formulaPosition, " ");
					break;

				case 36:
					output.Insert(formulaPosition, "");
					break;
				case 37:
					output.Insert(formulaPosition, "");
					break;

				case 46:
					output.Insert(formulaPosition, "");
					break;
				case 49:
					output.Insert(formulaPosition, "");
					break;
				case 50:
					output.Insert(formulaPosition, "");
					break;
				case 51:
					output.Insert(formulaPosition, "");
					break;
				case 52:
					output.Insert(formulaPosition, "");
					break;
				case 56:
					output.Insert(formulaPosition, "");
					break;
				case 57:
					output.Insert(formulaPosition, "");
					break;
				case 59:
					output.Insert(formulaPosition, "");
					break;
				case 62:
					output.Insert(formulaPosition, "");
					break;
				case 64:
					output.Insert(formulaPosition, "");
					break;
				case 70:
					output.Insert(formulaPosition, "");
					break;
				case 78:
					output.Insert(formulaPosition, "");
					break;

				case 82:
					output.Insert(formulaPosition, "<");
					break;

				case 100:
					output.Insert(formulaPosition, "");
					break;
				case 101:
					output.Insert(formulaPosition, "");
					break;
				case 102:
					output.Insert(formulaPosition, "");
					break;
				case 109:
					output.Insert(formulaPosition, "");
					break;
				case 115:
					output.Insert(formulaPosition, "");
					break;
				case 116:
					output.Insert(formulaPosition, "");
					break;
				case 120:
					output.Insert(formulaPosition, "");
					break;

				case 124:
					output.Insert(formulaPosition, "|");
					break;
				case 125:
					output.Insert(formulaPosition, "}");
					break;

				case 144:
					output.Insert(formulaPosition, ",");
					break;
				case 148:
					output.Insert(formulaPosition, "");
					break;
				case 169:
					output.Insert(formulaPosition, "#Skip");
					break;
				case 183:
					output.Insert(formulaPosition, "");
					break;

				case 193:
					output.Insert(formulaPosition, "");
					break;
				case 194:
					output.Insert(formulaPosition, "");
					break;
				case 197:
					output.Insert(formulaPosition, "");
					break;

				case 204:
					output.Insert(formulaPosition, "{");
					break;

				case 216:
					output.Insert(formulaPosition, "<>");
					break;
				case 219:
					output.Insert(formulaPosition, ">=");
					break;
				case 220:
					output.Insert(formulaPosition, "@");
					break;

				case 227:
					output.Insert(formulaPosition, "");
					break;
				case 228:
					output.Insert(formulaPosition, "");
					break;

				case 269:
					output.Insert(formulaPosition, "");
					break;
				case 270:
					output.Insert(formulaPosition, "");
					break;
				case 272:
					output.Insert(formulaPosition, "");
					break;

				case 317:
					output.Insert(formulaPosition, "");
					break;
				case 318:
					output.Insert(formulaPosition, "");
					break;
				case 319:
					output.Insert(formulaPosition, "");
					break;
				case 320:
					output.Insert(formulaPosition, "");
					break;
				case 321:
					output.Insert(formulaPosition, "");
					break;
				case 322:
					output.Insert(formulaPosition, "");
					break;
				case 323:
					output.Insert(formulaPosition, "");
					break;
				case 324:
					output.Insert(formulaPosition, "");
					break;
				case 329:
					output.Insert(formulaPosition, "");
					break;
				case 330:
					output.Insert(formulaPosition, "");
					break;
				case 336:
					output.Insert(formulaPosition, "");
					break;

				case 344:
					output.Insert(formulaPosition, "");
					break;
				case 345:
					output.Insert(formulaPosition, "");
					break;

				case 354:
					output.Insert(formulaPosition, "#NULL!");
					break;
				case 358:
					output.Insert(formulaPosition, "#NAME?");
					break;
				case 359:
					output.Insert(formulaPosition, "#NUM!");
					break;
				case 361:
					output.Insert(formulaPosition, "");
					break;
				case 363:
					output.Insert(formulaPosition, "#Error Code: ");
					break;
				case 364:
					output.Insert(formulaPosition, "Blank Value");
					break;
				case 366:
					output.Insert(formulaPosition, "TRUE");
					break;
				case 367:
					output.Insert(formulaPosition, "FALSE");
					break;

				default:
					// Indexes without a fixed case fall back to FormulaToken4's lookup, and the
					// token's Name is the text inserted.
					token = FormulaToken4.FromIndex(errCode);
					if (token == null)
					{
						// The commas already inserted stay, and no entries are removed from
						// PositionArray.
						return;
					}
					output.Insert(formulaPosition, token.Name + "");
					break;
			}

			// Drops every argument entry except the first, so with entries [10, 15, 20] only 10
			// remains as the start of the whole call; counts of 0 and 1 remove nothing.
			if (data[index] - 1 > 0)
			{
				PositionArray.RemoveRange(PositionArray.Count - data[index] + 1, data[index] - 1);
			}
			output.Append("");
		}
}
