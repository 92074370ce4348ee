/*
 * Evaluates reference-related formula functions against a Spreadsheet. It parses A1-style
 * reference text into zero-based column and row indexes, resolves named ranges, builds offset
 * ranges, converts R1C1 text into A1 text and tests cells through GetCell. The ArrayList overload
 * of Calculate dispatches on the upper-cased function name. Branches that need a cell's value pass
 * the reference text they build to the single-argument Calculate or CalculateArray, which delegate
 * to the calculator held by the FormulaContext. The current cell for relative references is the
 * top of that calculator's CellStack, and failures are returned as ErrorOper values instead of
 * being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms.Formula.Operations;

namespace Spire.Spreadsheet.Forms
{
	internal partial class ReferenceFunction : Spire.Spreadsheet.Forms.Formula.Functions.Function
	{
		/// <summary>
		/// Keeps the spreadsheet whose NamedRanges are consulted when a reference text contains no
		/// '!'.
		/// </summary>
		public ReferenceFunction(Spire.Spreadsheet.Forms.Spreadsheet ss)
		{
			this.worksheet = ss;
		}

		/// <summary>
		/// Casts the operand to FormulaContext and lets its calculator evaluate the reference text,
		/// so a different operand type fails at the cast.
		/// </summary>
		public object Calculate(string fname, object oper)
		{
			FormulaContext context = (FormulaContext)oper;
			return context.GetCalculator().Calculate(fname, context);
		}

		/// <summary>
		/// Explicit interface member that forwards to the public overload, so calls through
		/// Function and through this class run the same code.
		/// </summary>
		object Spire.Spreadsheet.Forms.Formula.Functions.Function.Calculate(string fname, object oper)
		{
			return this.Calculate(fname, oper);
		}

		/// <summary>
		/// Counterpart of Calculate that asks the calculator for a two-dimensional block of values,
		/// used when a built reference spans more than one cell.
		/// </summary>
		public object[,] CalculateArray(string fname, object oper)
		{
			FormulaContext context = (FormulaContext)oper;
			return context.GetCalculator().CalculateArray(fname, context);
		}

		object[,] Spire.Spreadsheet.Forms.Formula.Functions.Function.CalculateArray(string fname, object oper)
		{
			return this.CalculateArray(fname, oper);
		}

		/// <summary>
		/// oper holds the evaluated arguments, isArray asks for the reference text instead of its
		/// value, and oValues must be a FormulaContext. Names matching no branch fall through to a
		/// Name error at the end.
		/// </summary>
		public object Calculate(string fname, ArrayList oper, bool isArray, object oValues)
		{
			FormulaContext context = (FormulaContext)oValues;
			string name = fname.ToUpper();
			int firstCol;
			int firstRow;
			int lastCol;
			int lastRow;
			string sheet;
			// With no argument this returns the 1-based row of the cell on top of the CellStack,
			// or -1 when that entry is null. With one string argument it tries the range parser
			// first and then the single-cell parser, so a parsed firstRow of 2 yields 3.
			if (name == "")
			{
				if (oper.Count == 0)
				{
					FormulaCell cell = (FormulaCell)context.GetCalculator().CellStack.Peek();
					if (cell == null)
					{
						return -1;
					}
					return cell.GetRow() + 1;
				}
				if (oper.Count != 1 || !(oper[0] is string))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow, out lastCol, out lastRow, out sheet))
				{
					return firstRow + 1;
				}
				this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow);
				if (firstRow < 0)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				return firstRow + 1;
			}
			// Column counterpart of the branch above: a parsed zero-based column of 2 yields 3,
			// and a negative column from the single-cell parser gives a Name error.
			if (name == "")
			{
				if (oper.Count == 0)
				{
					FormulaCell cell = (FormulaCell)context.GetCalculator().CellStack.Peek();
					if (cell == null)
					{
						return -1;
					}
					return cell.GetColumn() + 1;
				}
				if (oper.Count != 1 || !(oper[0] is string))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow, out lastCol, out lastRow, out sheet))
				{
					return firstCol + 1;
				}
				this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow);
				if (firstCol < 0)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				return firstCol + 1;
			}
			// A range string yields lastRow - firstRow + 1, so rows 1 to 5 give 5. A
			// two-dimensional array yields the upper bound of dimension 0 plus one. A string that
			// does not parse as a range gives a Name error.
			if (name == "")
			{
				if (oper.Count != 1)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (oper[0] is string)
				{
					if (this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow, out lastCol, out lastRow, out sheet))
					{
						return lastRow - firstRow + 1;
					}
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (!(oper[0] is Array))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				Array array = (Array)oper[0];
				if (array.Rank != 2)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				return array.GetUpperBound(0) + 1;
			}
			// Same as the row count but uses the column bounds or dimension 1, so columns 1 to 3
			// give 3.
			if (name == "")
			{
				if (oper.Count != 1)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (oper[0] is string)
				{
					if (this.AnalysisReferRange((string)oper[0], out firstCol, out firstRow, out lastCol, out lastRow, out sheet))
					{
						return lastCol - firstCol + 1;
					}
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (!(oper[0] is Array))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				Array array = (Array)oper[0];
				if (array.Rank != 2)
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				return array.GetUpperBound(1) + 1;
			}
			// Needs five arguments: reference text, row and column offsets given as int or double
			// (Convert.ToInt32 rounds doubles), and integer height and width. It builds the
			// shifted reference text and returns it as text when isArray is set; otherwise it
			// evaluates it.
			if (name == "")
			{
				if (oper.Count != 5 || !(oper[0] is string))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (!(oper[1] is int) && !(oper[1] is double))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (!(oper[2] is int) && !(oper[2] is double))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				if (!(oper[3] is int) || !(oper[4] is int))
				{
					return new ErrorOper(FormulaErrorType.Name, "");
				}
				string refer = (string)oper[0];
				int rowOffset = Convert.ToInt32(oper[1]);
				int colOffset = Convert.ToInt32(oper[2]);
				int height = (int)oper[3];
				int width = (int)oper[4];
				// A zero or negative size is rejected before any parsing.
				if (height <= 0 || width <= 0)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				// When the text is not a range, the sheet prefix is split off here only to recover
				// the sheet name for the result, because the single-cell parser reports just a
				// column and a row.
				if (!this.AnalysisReferRange(refer, out firstCol, out firstRow, out lastCol, out lastRow, out sheet))
				{
					string sheetPart;
					string cellPart;
					if (refer[0] == '\'')
					{
						// For a quoted name, index is the closing quote. It must be followed by
						// '!' and at least one more character, the same check the range parser
						// makes, and sheet keeps the name without its quotes.
						int index = refer.IndexOf('\'', 1);
						if (index < 0 || refer.Length < index + 3 || refer[index + 1] != '!')
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						sheetPart = refer.Substring(0, index + 1);
						sheet = refer.Substring(1, index - 1);
						cellPart = refer.Substring(index + 2);
					}
					else
					{
						if (refer.ToUpper().StartsWith(""))
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						int index = refer.IndexOf('!');
						if (index < 0)
						{
							sheetPart = null;
							sheet = null;
							cellPart = refer;
						}
						else
						{
							sheetPart = refer.Substring(0, index);
							sheet = sheetPart;
							cellPart = refer.Substring(index + 1);
						}
					}
					if (sheetPart != null && cellPart.ToUpper().StartsWith(""))
					{
						return new ErrorOper(FormulaErrorType.ErrRef, "");
					}
					// A negative row or column means the single-cell parser could not read both
					// parts, so there is nothing to offset from.
					this.AnalysisReferRange(refer, out firstCol, out firstRow);
					if (firstRow < 0 || firstCol < 0)
					{
						return new ErrorOper(FormulaErrorType.ErrRef, "");
					}
				}
				// For a range input, its first cell is the anchor and its own size is replaced by
				// height and width. Example: anchor row 1, column 1, offsets 1 and 2, height 2,
				// width 3 gives rows 2–3 and columns 3–5.
				firstRow += rowOffset;
				firstCol += colOffset;
				lastRow = firstRow + height - 1;
				lastCol = firstCol + width - 1;
				// Only negative indexes are rejected here; no upper bound is checked.
				if (firstRow < 0 || lastRow < 0 || firstCol < 0 || lastCol < 0)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				string firstName = CellReference.GetName(firstRow, firstCol);
				string lastName = CellReference.GetName(lastRow, lastCol);
				string result;
				// A one-cell result is kept as a single name, so it is evaluated with Calculate
				// instead of CalculateArray.
				if (firstName == lastName)
				{
					result = firstName;
				}
				else
				{
					result = firstName + "" + lastName;
				}
				// The sheet name is put back only when the input supplied one.
				if (sheet != null && sheet.Length > 0)
				{
					result = "" + sheet + "" + result;
				}
				if (isArray)
				{
					return result;
				}
				if (firstName == lastName)
				{
					return ((Function)this).Calculate(result, oValues);
				}
				return ((Function)this).CalculateArray(result, oValues);
			}
			// With a single string argument, or with the flag true, the text is used as given.
			// With false it is first rewritten from R1C1 form relative to the current cell, then
			// evaluated, or returned as text when isArray is set.
			if (name == "")
			{
				if (oper.Count == 1 && oper[0] is string)
				{
					if (!isArray)
					{
						return ((Function)this).Calculate((string)oper[0], oValues);
					}
					return oper[0];
				}
				if (oper.Count != 2 || !(oper[0] is string) || !(oper[1] is bool))
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				bool a1Style = (bool)oper[1];
				if (a1Style)
				{
					if (!isArray)
					{
						return ((Function)this).Calculate((string)oper[0], oValues);
					}
					return oper[0];
				}
				int row = -1;
				int col = -1;
				// If the stack top is null, row and col stay -1. The converters then write a bare
				// R or C as row 1 or column A, and a bracketed offset fails to parse and becomes
				// ErrRef.
				FormulaCell current = (FormulaCell)context.GetCalculator().CellStack.Peek();
				if (current != null)
				{
					row = current.GetRow();
					col = current.GetColumn();
				}
				object converted = this.Refer2R1C1((string)oper[0], row, col);
				if (converted is ErrorOper)
				{
					return converted;
				}
				// Refer2R1C1 returns either a string or an ErrorOper, so any other result is
				// reported as a value error.
				if (!(converted is string))
				{
					return new ErrorOper(FormulaErrorType.CellValue, "");
				}
				if (!isArray)
				{
					return ((Function)this).Calculate((string)converted, oValues);
				}
				return converted;
			}
			// Returns the second argument when the upper-cased first argument equals the expected
			// keyword; any other keyword gives a CellValue error.
			if (name == "")
			{
				if (oper.Count != 2)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				string infoType = oper[0].ToString().ToUpper();
				if (infoType == "")
				{
					return oper[1];
				}
				return new ErrorOper(FormulaErrorType.CellValue, "");
			}
			// True only for a string reference whose cell exists and holds neither a value nor a
			// formula. A non-string argument or a cell GetCell cannot find gives false.
			if (name == "")
			{
				if (oper.Count != 1)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				if (!(oper[0] is string))
				{
					return false;
				}
				FormulaCell cell = this.GetCell(oper[0].ToString(), oValues);
				if (cell == null)
				{
					return false;
				}
				if (cell.GetValue() != null || cell.GetFormula() != null)
				{
					return false;
				}
				return true;
			}
			// Reports whether GetCell finds a cell for a string reference; non-string arguments
			// give false.
			if (name == "")
			{
				if (oper.Count != 1)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				if (!(oper[0] is string))
				{
					return false;
				}
				FormulaCell cell = this.GetCell(oper[0].ToString(), oValues);
				return cell != null;
			}
			return new ErrorOper(FormulaErrorType.Name, "");
		}

		/// <summary>
		/// Parses "first:last", optionally after a sheet name, into zero-based bounds ordered so
		/// first ≤ last. Text without '!' is looked up only as a named range, whose RefersTo loses
		/// its first character before parsing. An unknown name returns false, as does any shape the
		/// checks below reject; all outputs start at -1 and sheet starts at null.
		/// </summary>
		internal bool AnalysisReferRange(string opererStr, out int firstCol, out int firstRow, out int lastCol, out int lastRow, out string sheet)
		{
			firstCol = -1;
			lastCol = -1;
			firstRow = -1;
			lastRow = -1;
			sheet = null;
			if (opererStr.IndexOf("!") < 0)
			{
				INamedRange namedRange = this.worksheet.NamedRanges[opererStr];
				if (namedRange == null)
				{
					return false;
				}
				opererStr = namedRange.RefersTo.Remove(0, 1);
			}
			string input;
			if (opererStr[0] == '\'')
			{
				int num = opererStr.IndexOf('\'', 1);
				if (num < 0)
				{
					return false;
				}
				if (opererStr.Length < num + 3 || opererStr[num + 1] != '!')
				{
					return false;
				}
				sheet = opererStr.Substring(1, num - 1);
				input = opererStr.Substring(num + 2);
			}
			else
			{
				if (opererStr.ToUpper().StartsWith(""))
				{
					return false;
				}
				int num = opererStr.IndexOf('!');
				if (num < 0)
				{
					sheet = null;
					input = opererStr;
				}
				else
				{
					string value = opererStr.Substring(0, num);
					sheet = value;
					input = opererStr.Substring(num + 1);
				}
			}
			string[] array = input.Split(new char[]
			{
				':'
			});
			// Exactly one ':' must be present; "A1" or "A1:B2:C3" fail.
			if (array.Length != 2)
			{
				return false;
			}
			string text = array[0];
			string text2 = array[1];
			this.AnalysisReferRange(text, out firstCol, out firstRow);
			this.AnalysisReferRange(text2, out lastCol, out lastRow);
			// Three shapes are accepted: cells on both sides, rows only on both sides (both
			// columns stay -1), or columns only on both sides (both rows stay -1). Mixing shapes
			// returns false.
			if (firstCol < 0)
			{
				if (firstRow < 0 || lastCol >= 0 || lastRow < 0)
				{
					return false;
				}
			}
			else if (firstRow < 0)
			{
				if (lastCol < 0 || lastRow >= 0)
				{
					return false;
				}
			}
			else if (lastCol < 0 || lastRow < 0)
			{
				return false;
			}
			// Reversed bounds are swapped, so columns 5 and 2 become 2 and 5 and callers can
			// subtract directly.
			if (firstCol > lastCol)
			{
				int num2 = firstCol;
				firstCol = lastCol;
				lastCol = num2;
			}
			if (firstRow > lastRow)
			{
				int num3 = firstRow;
				firstRow = lastRow;
				lastRow = num3;
			}
			return true;
		}

		/// <summary>
		/// Matches one cell token against reitemcoord and reads the named groups UCODE for the
		/// column letters and IROW for the row digits. A missing group leaves that index at -1, and
		/// no match leaves both at -1.
		/// </summary>
		internal void AnalysisReferRange(string refRange, out int iCol, out int iRow)
		{
			iCol = -1;
			iRow = -1;
			Match match = ReferenceFunction.reitemcoord.Match(refRange);
			if (!match.Success)
			{
				return;
			}
			Group group = match.Groups["UCODE"];
			if (group.Success)
			{
				string value = group.Value;
				// One letter maps to 0–25. Two letters give (first + 1) * 26 + second, so AA is 26
				// and AZ is 51. Letters past the second are not read.
				iCol = (int)(char.ToUpper(value[0]) - 'A');
				if (value.Length == 2)
				{
					iCol = (iCol + 1) * 26 + (int)(char.ToUpper(value[1]) - 'A');
				}
			}
			else
			{
				iCol = -1;
			}
			Group group2 = match.Groups["IROW"];
			if (!group2.Success)
			{
				iRow = -1;
				return;
			}
			string s = group2.Value;
			// The text row is 1-based and is stored zero-based. int.Parse throws if the digits
			// exceed Int32.
			iRow = int.Parse(s) - 1;
		}

		/// <summary>
		/// Copies the text while rewriting R1C1 tokens into A1 form relative to curRow and curCol,
		/// and skips over double-quoted text so it is copied unchanged. start marks the first
		/// character not yet copied and last marks the end of the latest rewritten token, so the
		/// tail after the final token is appended after the loop.
		/// </summary>
		private object Refer2R1C1(string refer, int curRow, int curCol)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int start = 0;
			int last = -1;
			int i = 0;
			while (i < refer.Length)
			{
				char c = refer[i];
				if (c == '"')
				{
					i++;
					while (i < refer.Length && refer[i] != '"')
					{
						i++;
					}
				}
				else if (c == 'R' || c == 'r')
				{
					// R starts a token only when no letter comes before it and the next character
					// is a non-letter or C, so words that contain R are left alone.
					bool isRefer = i == 0 || !char.IsLetter(refer[i - 1]);
					if (isRefer && i + 1 < refer.Length)
					{
						char next = refer[i + 1];
						isRefer = !char.IsLetter(next) || next == 'C' || next == 'c';
					}
					if (isRefer)
					{
						if (i != start)
						{
							stringBuilder.Append(refer, start, i - start);
						}
						// The token ends before the first character outside brackets that is
						// neither a letter nor a digit. A '[' that is never closed yields ErrRef.
						int end = refer.Length - 1;
						bool inBracket = false;
						for (int j = i + 1; j < refer.Length; j++)
						{
							char ch = refer[j];
							if (ch == '[')
							{
								inBracket = true;
							}
							else if (ch == ']')
							{
								inBracket = false;
							}
							else if (!inBracket && !char.IsLetterOrDigit(ch))
							{
								end = j - 1;
								break;
							}
						}
						if (inBracket)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						// RowRefer2R1C1 may move end past the second part of a row range; scanning
						// resumes after end.
						ReferenceFunction.RowRefer2R1C1(stringBuilder, refer, i, ref end, curRow, curCol);
						i = end;
						start = end + 1;
						last = end;
					}
				}
				else if (c == 'C' || c == 'c')
				{
					// C starts a column token only when no letter comes before it and a digit or
					// '[' follows.
					if ((i == 0 || !char.IsLetter(refer[i - 1])) && i + 1 < refer.Length && (char.IsDigit(refer[i + 1]) || refer[i + 1] == '['))
					{
						this.ColumnRefer2R1C1(stringBuilder, refer, start, ref i, curRow, curCol);
						start = i + 1;
						last = i;
					}
				}
				i++;
			}
			if (last != refer.Length - 1)
			{
				stringBuilder.Append(refer, last + 1, refer.Length - last - 1);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Rewrites a column token such as C2 or C[-1], or a pair joined by ":C", into an A1 column
		/// range "X:Y". A single column is written on both sides of the colon, and only the first
		/// side gets '$'. On return, index points at the token's last character so the caller
		/// continues after it.
		/// </summary>
		private object ColumnRefer2R1C1(StringBuilder sb, string refer, int start, ref int index, int curRow, int curCol)
		{
			bool inBracket = false;
			bool isRange = false;
			int partEnd = refer.Length - 1;
			int end = refer.Length - 1;
			int i = index + 1;
			while (i < refer.Length)
			{
				char c = refer[i];
				if (c == '[')
				{
					inBracket = true;
				}
				else if (c == ']')
				{
					inBracket = false;
				}
				else if (!inBracket)
				{
					if (c == ':' && i + 1 < refer.Length && (refer[i + 1] == 'C' || refer[i + 1] == 'c'))
					{
						partEnd = i - 1;
						i++;
						isRange = true;
					}
					else if (!char.IsDigit(c))
					{
						end = i - 1;
						if (!isRange)
						{
							partEnd = i - 1;
						}
						break;
					}
				}
				i++;
			}
			if (start != index)
			{
				sb.Append(refer, start, index - start);
			}
			bool absolute = true;
			int col = 0;
			for (int part = 0; part < 2; part++)
			{
				if (part == 1)
				{
					sb.Append(':');
					if (!isRange)
					{
						ReferenceFunction.Refer2R1C1(sb, col);
						break;
					}
					index = partEnd + 2;
					partEnd = end;
				}
				if (index != partEnd && refer[index + 1] == '[')
				{
					absolute = false;
				}
				try
				{
					if (!absolute && curCol != -1)
					{
						// Example: "C[-1]" with curCol 3 reads "-1" between the brackets, so col
						// is 2 and the letter C is written.
						col = curCol + int.Parse(refer.Substring(index + 2, partEnd - index - 2));
						if (col < 0)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						ReferenceFunction.Refer2R1C1(sb, col);
					}
					else if (index != partEnd)
					{
						sb.Append('$');
						// An absolute number is 1-based, so "C2" gives col 1 and writes "$B"; C0
						// gives ErrRef.
						col = int.Parse(refer.Substring(index + 1, partEnd - index)) - 1;
						if (col < 0)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						ReferenceFunction.Refer2R1C1(sb, col);
					}
					else if (curCol != -1)
					{
						ReferenceFunction.Refer2R1C1(sb, curCol);
					}
					else
					{
						// A bare C with no current cell falls back to column A.
						sb.Append('A');
					}
				}
				catch (Exception)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
			}
			index = end;
			return null;
		}

		/// <summary>
		/// Handles three token shapes starting at start: R…C… cell tokens, a single row written as
		/// the range "n:n", and R…:R… row ranges. Offsets in brackets are added to the 1-based
		/// current row or the zero-based current column. It returns an ErrorOper on failure and
		/// null on success.
		/// </summary>
		private static object RowRefer2R1C1(StringBuilder sb, string refer, int start, ref int end, int curRow, int curCol)
		{
			bool absoluteRow = true;
			bool absoluteCol = true;
			int colIndex = -1;
			for (int i = start; i <= end; i++)
			{
				if (refer[i] == 'C' || refer[i] == 'c')
				{
					colIndex = i;
					break;
				}
			}
			int rowIndex = start;
			if (colIndex != -1)
			{
				if (refer[rowIndex + 1] == '[')
				{
					absoluteRow = false;
				}
				if (colIndex != end && refer[colIndex + 1] == '[')
				{
					absoluteCol = false;
				}
				try
				{
					if (!absoluteCol && curCol != -1)
					{
						int col = curCol + int.Parse(refer.Substring(colIndex + 2, end - colIndex - 2));
						// A relative column must stay within 0–255; absolute columns are only
						// checked for being negative.
						if (col > 255 || col < 0)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						ReferenceFunction.Refer2R1C1(sb, col);
					}
					else if (colIndex != end)
					{
						sb.Append('$');
						int col = int.Parse(refer.Substring(colIndex + 1, end - colIndex)) - 1;
						if (col < 0)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						ReferenceFunction.Refer2R1C1(sb, col);
					}
					else if (curCol != -1)
					{
						ReferenceFunction.Refer2R1C1(sb, curCol);
					}
					else
					{
						sb.Append('A');
					}
					if (!absoluteRow && curRow != -1)
					{
						// Example: "R[2]C[1]" with curRow 4 and curCol 3 reads "2" and "1",
						// writing column E and then row 4 + 2 + 1 = 7, so "E7".
						int row = curRow + int.Parse(refer.Substring(rowIndex + 2, colIndex - rowIndex - 3)) + 1;
						if (row < 1)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						sb.Append(row);
					}
					else if (rowIndex + 1 != colIndex)
					{
						sb.Append('$');
						// Absolute rows are read from the digits between R and C and written with
						// '$'; R0 gives ErrRef.
						int row = int.Parse(refer.Substring(rowIndex + 1, colIndex - rowIndex - 1));
						if (row < 1)
						{
							return new ErrorOper(FormulaErrorType.ErrRef, "");
						}
						sb.Append(row);
					}
					else if (curRow != -1)
					{
						sb.Append(curRow + 1);
					}
					else
					{
						sb.Append('1');
					}
				}
				catch (Exception)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				return null;
			}
			// No ':' follows the token, so one row is written as a two-ended row range.
			if (end + 1 == refer.Length || refer[end + 1] != ':')
			{
				if (refer[rowIndex + 1] == '[')
				{
					absoluteRow = false;
				}
				int row = 0;
				if (absoluteRow || curRow == -1)
				{
					sb.Append('$');
					if (end > rowIndex)
					{
						row = int.Parse(refer.Substring(rowIndex + 1, end - rowIndex));
					}
				}
				else
				{
					// Relative row: "R[2]" with curRow 4 gives 7, written "7:7". A bare R gives
					// the current row itself.
					row = curRow + 1;
					if (end > rowIndex + 2)
					{
						row += int.Parse(refer.Substring(rowIndex + 2, end - rowIndex - 2));
					}
				}
				if (row < 1)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				sb.Append(row);
				sb.Append(':');
				if (absoluteRow || curRow == -1)
				{
					sb.Append('$');
				}
				sb.Append(row);
				return null;
			}
			// Row range: the second part's end is found by scanning brackets and digits after the
			// colon. If no terminator follows, end stays before rowIndex and is reset to the end
			// of the text.
			for (int part = 0; part < 2; part++)
			{
				if (part == 1)
				{
					sb.Append(':');
					rowIndex = end + 2;
					bool inBracket = false;
					for (int i = rowIndex + 1; i < refer.Length; i++)
					{
						char c = refer[i];
						if (c == '[')
						{
							inBracket = true;
						}
						else if (c == ']')
						{
							inBracket = false;
						}
						else if (!inBracket && !char.IsDigit(c))
						{
							end = i - 1;
							break;
						}
					}
					if (rowIndex > end)
					{
						end = refer.Length - 1;
					}
				}
				if (refer[rowIndex + 1] == '[')
				{
					absoluteRow = false;
				}
				int row;
				if (absoluteRow || curRow == -1)
				{
					sb.Append('$');
					row = 0;
					if (end > rowIndex)
					{
						row = int.Parse(refer.Substring(rowIndex + 1, end - rowIndex));
					}
				}
				else
				{
					row = curRow + 1;
					if (end > rowIndex + 2)
					{
						row += int.Parse(refer.Substring(rowIndex + 2, end - rowIndex - 2));
					}
				}
				if (row < 1)
				{
					return new ErrorOper(FormulaErrorType.ErrRef, "");
				}
				sb.Append(row);
			}
			return null;
		}

		/// <summary>
		/// Turns a zero-based column into letters, the reverse of the single-cell parser: values
		/// under 26 give one letter, and 27 gives 27 / 26 - 1 = 0 → A and 27 % 26 = 1 → B, so "AB".
		/// </summary>
		private static void Refer2R1C1(StringBuilder sb, int num)
		{
			if (num < 26)
			{
				sb.Append((char)(65 + num));
				return;
			}
			sb.Append((char)(num / 26 - 1 + 65));
			sb.Append((char)(num % 26 + 65));
		}

		/// <summary>
		/// Source of the named ranges used by the range parser; set once by the constructor.
		/// </summary>
		private Spire.Spreadsheet.Forms.Spreadsheet worksheet;

		/// <summary>
		/// Shared pattern for the single-cell parser, which reads its groups by the names UCODE and
		/// IROW.
		/// </summary>
		private static Regex reitemcoord = new Regex("");
	}
}
