/*
 * Rebuilds a function call in the text buffer aybr from operands already written there. The byte
 * at grBit[offset] gives the operand count n, and the 16-bit value after it picks the function.
 * offStack holds the buffer offset where each pending operand's text begins. Commas and the call
 * text are inserted before the operands, then all but the first operand's offset are popped, so
 * that offset marks the start of the whole call.
 */
using System;
using System.Collections;

internal partial class FormulaParser
{
	/// <summary>
	/// Handles function index 255. It puts commas before only the last n-2 operands, so the first
	/// two operands stay side by side, and inserts its text at the second operand's start. For n=3
	/// and stack [a,b,c]: a comma goes in at c, the text goes in at b, then b and c are popped,
	/// leaving a.
	/// </summary>
	private void WriteBackReferences(byte[] grBit, int offset, ArrayList offStack)
	{
		int num = 0;
		int num2 = grBit[offset] - 1;
		for (int i = 1; i < num2; i++)
		{
			num = (int)offStack[offStack.Count - i];
			aybr.Insert(num, ',');
		}
		// For n of 0 or 1 this index is at or past the top, so the current buffer end is pushed as
		// the new start offset.
		int num3 = offStack.Count - num2;
		if (num3 < offStack.Count)
		{
			num = (int)offStack[num3];
		}
		else
		{
			num = aybr.Length;
			offStack.Add(num);
		}
		aybr.Insert(num, "");
		if (grBit[offset] - 1 > 0)
		{
			// Pops n-1 offsets; counts below 2 remove nothing.
			offStack.RemoveRange(offStack.Count - grBit[offset] + 1, grBit[offset] - 1);
		}
		aybr.Append("");
	}

	private void WriteTokens(byte[] grBit, int offset, ArrayList offStack)
	{
		int num = 0;
		// Read with BitConverter right after the count byte; 255 takes the separate path.
		ushort num4 = BitConverter.ToUInt16(grBit, offset + 1);
		if (num4 == 255)
		{
			WriteBackReferences(grBit, offset, offStack);
			return;
		}
		// Commas go in from the topmost operand downward. Inserting at the higher offset first
		// keeps the lower offsets still on the stack valid.
		for (int i = 1; i < grBit[offset]; i++)
		{
			num = (int)offStack[offStack.Count - i];
			aybr.Insert(num, ',');
		}
		// Offset of the first of the n operands. For n=0 it equals Count, so the call text starts
		// at the buffer end, and that offset is pushed.
		int num3 = offStack.Count - grBit[offset];
		if (num3 < offStack.Count)
		{
			num = (int)offStack[num3];
		}
		else
		{
			num = aybr.Length;
			offStack.Add(num);
		}
		// Each listed index inserts a fixed string at the call's start; any other index is looked
		// up through PtgInfo.ahzc.
		switch (num4)
		{
		case 0:
			aybr.Insert(num, "REFN");
			break;
		case 1:
			aybr.Insert(num, "");
			break;
		case 4:
			aybr.Insert(num, "");
			break;
		case 5:
			aybr.Insert(num, "CALL_");
			break;
		case 6:
			aybr.Insert(num, "BAD!");
			break;
		case 7:
			aybr.Insert(num, ":>");
			break;
		case 8:
			aybr.Insert(num, "+R<-");
			break;
		case 9:
			aybr.Insert(num, "+C<-");
			break;
		case 11:
			aybr.Insert(num, "-C<-");
			break;
		case 12:
			aybr.Insert(num, "");
			break;
		case 13:
			aybr.Insert(num, "$R<-");
			break;
		case 14:
			aybr.Insert(num, "~R<-");
			break;
		case 28:
			aybr.Insert(num, "NR");
			break;
		case 29:
			aybr.Insert(num, "");
			break;
		case 36:
			aybr.Insert(num, "");
			break;
		case 37:
			aybr.Insert(num, "");
			break;
		case 46:
			aybr.Insert(num, "");
			break;
		case 49:
			aybr.Insert(num, "");
			break;
		case 50:
			aybr.Insert(num, "");
			break;
		case 51:
			aybr.Insert(num, "");
			break;
		case 52:
			aybr.Insert(num, "");
			break;
		case 56:
			aybr.Insert(num, "");
			break;
		case 57:
			aybr.Insert(num, "");
			break;
		case 59:
			aybr.Insert(num, "");
			break;
		case 62:
			aybr.Insert(num, "");
			break;
		case 64:
			aybr.Insert(num, "");
			break;
		case 70:
			aybr.Insert(num, "");
			break;
		case 78:
			aybr.Insert(num, "");
			break;
		case 82:
			aybr.Insert(num, "");
			break;
		case 100:
			aybr.Insert(num, "");
			break;
		case 101:
			aybr.Insert(num, "");
			break;
		case 102:
			aybr.Insert(num, "");
			break;
		case 109:
			aybr.Insert(num, "");
			break;
		case 115:
			aybr.Insert(num, "");
			break;
		case 116:
			aybr.Insert(num, "");
			break;
		case 120:
			aybr.Insert(num, "");
			break;
		case 124:
			aybr.Insert(num, "");
			break;
		case 125:
			aybr.Insert(num, "");
			break;
		case 144:
			aybr.Insert(num, "");
			break;
		case 148:
			aybr.Insert(num, "");
			break;
		case 169:
			aybr.Insert(num, "");
			break;
		case 183:
			aybr.Insert(num, "");
			break;
		case 193:
			aybr.Insert(num, "");
			break;
		case 194:
			aybr.Insert(num, "");
			break;
		case 197:
			aybr.Insert(num, "");
			break;
		case 204:
			aybr.Insert(num, "");
			break;
		case 216:
			aybr.Insert(num, "");
			break;
		case 219:
			aybr.Insert(num, "");
			break;
		case 220:
			aybr.Insert(num, "");
			break;
		case 227:
			aybr.Insert(num, "");
			break;
		case 228:
			aybr.Insert(num, "");
			break;
		case 269:
			aybr.Insert(num, "");
			break;
		case 270:
			aybr.Insert(num, "");
			break;
		case 272:
			aybr.Insert(num, "");
			break;
		case 317:
			aybr.Insert(num, "");
			break;
		case 318:
			aybr.Insert(num, "");
			break;
		case 319:
			aybr.Insert(num, "");
			break;
		case 320:
			aybr.Insert(num, "");
			break;
		case 321:
			aybr.Insert(num, "");
			break;
		case 322:
			aybr.Insert(num, "");
			break;
		case 323:
			aybr.Insert(num, "");
			break;
		case 324:
			aybr.Insert(num, "");
			break;
		case 329:
			aybr.Insert(num, "");
			break;
		case 330:
			aybr.Insert(num, "");
			break;
		case 336:
			aybr.Insert(num, "");
			break;
		case 344:
			aybr.Insert(num, "");
			break;
		case 345:
			aybr.Insert(num, "");
			break;
		case 354:
			aybr.Insert(num, "");
			break;
		case 358:
			aybr.Insert(num, "");
			break;
		case 359:
			aybr.Insert(num, "");
			break;
		case 361:
			aybr.Insert(num, "");
			break;
		case 363:
			aybr.Insert(num, "");
			break;
		case 364:
			aybr.Insert(num, "");
			break;
		case 366:
			aybr.Insert(num, "");
			break;
		case 367:
			aybr.Insert(num, "");
			break;
		default:
			PtgInfo ptgInfo = PtgInfo.ahzc(num4);
			if (ptgInfo == null)
			{
				// Returns before the stack is trimmed, so the operand offsets and any commas
				// already inserted stay as they are.
				return;
			}
			aybr.Insert(num, ptgInfo.ahyh + "");
			break;
		}
		// For n=3 and stack [a,b,c], this removes b and c; a now marks the start of the finished
		// call.
		if (grBit[offset] - 1 > 0)
		{
			offStack.RemoveRange(offStack.Count - grBit[offset] + 1, grBit[offset] - 1);
		}
		aybr.Append("");
	}
}
