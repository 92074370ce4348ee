/*
 * Evaluates a group of worksheet functions for FormulaEvaluator. Each method takes a FormulaNode,
 * whose argument nodes come from method_8, and a Cell that serves as the evaluation context. Most
 * methods call Evaluate on their arguments first and pass back any FormulaError unchanged, so
 * errors propagate outward. ResolveReference turns a text value into a cell, range or defined-name
 * reference and returns one of three things depending on the calling function: a ViewState2 area,
 * a row or column number, or the referenced values. The other methods coerce their arguments
 * through ValueConverter with Context.Options().method_1() and hand the results to date, finance,
 * information and matrix helpers.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Evaluates the first argument to text and resolves it as a reference. The enclosing
	/// function's name (node.method_6().method_4()) picks the result: reference-taking callers such
	/// as ":" and OFFSET get a ViewState2 area, ROW and COLUMN get one-based numbers, and other
	/// callers get cell or range values. Text that cannot be resolved, and any non-text result,
	/// become FormulaError.const_6.
	/// </summary>
	private object ResolveReference(FormulaNode node, Cell cell, bool isA1)
	{
		// Named ranges consult this flag: when the cell is a shared-formula master, the
		// function-name switch is skipped and the whole range's values are returned.
		bool isSharedMaster = cell != null && cell.IsSharedFormulaMaster();
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		Worksheet4 currentSheet = null;
		if (cell != null && cell.GetWorksheet() != null)
		{
			currentSheet = cell.GetWorksheet().method_8();
		}
		// An error from the argument is returned before any parsing is attempted.
		object obj = Evaluate(argument, cell);
		object result;
		if (obj is FormulaError)
		{
			result = obj;
			return result;
		}
		if (obj is string)
		{
			string text = ((string)obj).Trim();
			if (!isA1)
			{
				// In R1C1 mode the text must contain an 'R' or a 'C'. With a cell present, it is
				// then rewritten to A1 form relative to that cell's row and column.
				if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
				{
					result = FormulaError.const_6;
					return result;
				}
				if (cell != null)
				{
					text = ReferenceTextParser.smethod_13(text, cell.GetRow(), cell.GetColumn());
				}
			}
			// A sheet-qualified reference. It needs a non-empty sheet name and exactly one '!';
			// every other shape falls through to const_6.
			if (text.IndexOf("!") != -1)
			{
				string[] array = text.Split('!');
				if (array[0] != null && !(array[0] == ""))
				{
					if (array.Length == 2)
					{
						string text2 = array[0];
						// A quoted name loses its first and last characters, so 'Sales Q1' becomes
						// Sales Q1.
						if (text2[0] == '\'')
						{
							text2 = text2.Substring(1, text2.Length - 2);
						}
						// method_36 returns -1 when no sheet has that name, which is reported as
						// const_6.
						int num = Context.Sheets().method_36(text2);
						if (num == -1)
						{
							result = FormulaError.const_6;
							return result;
						}
						Worksheet4 sheet = Context.Sheets().method_35(num);
						// Uppercasing lets lowercase cell and name text match the parsers and the
						// name lookup.
						array[1] = array[1].ToUpper();
						if (array[1].IndexOf(":") != -1)
						{
							string[] array2 = array[1].Split(':');
							bool startFlag1 = false;
							bool startFlag2 = false;
							bool startWholeRow = false;
							bool startWholeColumn = false;
							bool endFlag1 = false;
							bool endFlag2 = false;
							bool endWholeRow = false;
							bool endWholeColumn = false;
							// Both endpoints must parse. Each call also reports whether its
							// endpoint is a whole row or a whole column.
							bool flag2 = ReferenceParser.smethod_3(array2[0], out int firstRow, out int firstColumn, true, ref startFlag1, ref startFlag2, ref startWholeRow, ref startWholeColumn);
							bool flag3 = ReferenceParser.smethod_3(array2[1], out int lastRow, out int lastColumn, true, ref endFlag1, ref endFlag2, ref endWholeRow, ref endWholeColumn);
							if (flag2 && flag3)
							{
								// Mixing a whole-row endpoint with a whole-column endpoint is
								// rejected.
								if (startWholeRow != endWholeRow || startWholeColumn != endWholeColumn)
								{
									result = FormulaError.const_6;
									return result;
								}
								// Whole-row or whole-column ranges are widened. For a range like
								// A:C the last row becomes 65535 and is then clamped below.
								if (endWholeRow)
								{
									lastColumn = 255;
								}
								if (endWholeColumn)
								{
									lastRow = 65535;
								}
								// Clamping to sheet.method_10().method_141(0) keeps the scan from
								// running past the value that call reports for the sheet.
								if (lastRow > sheet.method_10().method_141(0))
								{
									lastRow = sheet.method_10().method_141(0);
								}
								if (node.method_6() != null)
								{
									string functionName = node.method_6().method_4();
									// These callers work on the area itself, so they get a
									// ViewState2 that carries the bounds and the sheet index in Y.
									if (functionName == "MATCH" || functionName == "VLOOKUP" || functionName == "OFFSET" || functionName == ":")
									{
										ViewState2 view = default(ViewState2);
										view.struct80_0 = default(CellArea2);
										view.struct80_0.StartRow = firstRow;
										view.struct80_0.EndRow = lastRow;
										view.struct80_0.StartColumn = firstColumn;
										view.struct80_0.EndColumn = lastColumn;
										view.Y = sheet.method_127();
										result = view;
										return result;
									}
								}
								// Other callers get the range contents. The bounds are narrowed to
								// ushort rows and byte columns here.
								result = EvaluateWithFlag(node, sheet, cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
								return result;
							}
							result = FormulaError.const_6;
							return result;
						}
						else
						{
							// A single cell on the named sheet. The '$' markers are stripped
							// before parsing, so $B$3 and B3 give the same row and column.
							if (CellRefValidator.smethod_3(array[1]))
							{
								DateConverter.smethod_3(array[1].Replace("$", ""), out int row, out int column);
								if (node.method_6() != null)
								{
									string functionName = node.method_6().method_4();
									// The row and column are zero-based here: for B3, ROW returns
									// row + 1 = 3 and COLUMN returns column + 1 = 2.
									if (!(functionName == ":") && !(functionName == "OFFSET"))
									{
										if (!(functionName == "ROW"))
										{
											if (!(functionName == "COLUMN"))
											{
												if (!(functionName == "ROWS"))
												{
													if (functionName == "COLUMNS")
													{
														// A single cell always counts as one row and one
														// column.
														result = 1.0;
														return result;
													}
												}
												else
												{
													result = 1.0;
													return result;
												}
											}
											else
											{
												result = column + 1.0;
												return result;
											}
										}
										else
										{
											result = row + 1.0;
											return result;
										}
									}
									else
									{
										ViewState2 view = default(ViewState2);
										view.struct80_0 = default(CellArea2);
										view.struct80_0.StartRow = row;
										view.struct80_0.EndRow = row;
										view.struct80_0.StartColumn = column;
										view.struct80_0.EndColumn = column;
										view.Y = sheet.method_127();
										result = view;
										return result;
									}
								}
								// With no enclosing function, or one not handled above, the cell's
								// value on the named sheet is returned.
								result = EvaluateReferenceFunction(null, sheet, cell, row, column);
								return result;
							}
							// Text that is not a cell reference is looked up as a defined name
							// scoped to sheet num. The second element of the lookup result is the
							// name index, or -1 when nothing is found.
							int num2 = Context.Sheets().method_13().method_24(num, array[1], false, false)[1];
							if (num2 != -1)
							{
								CellFormula2 definedName = Context.Sheets().method_13().method_9(num2);
								// Only names that pass method_59 are resolved. The others fall
								// through to const_6.
								if (definedName.method_59())
								{
									int index = 0;
									int num3 = 0;
									int num4 = 0;
									int num5 = 0;
									int num6 = 0;
									// From the uses below, the array holds a reference index
									// (resolved to extern and sheet indices through method_45),
									// then first row, first column, last row and last column.
									int[] array3 = definedName.method_60(0, 0, false);
									index = array3[0];
									num3 = array3[1];
									num5 = array3[2];
									num4 = array3[3];
									num6 = array3[4];
									int externIndex = Context.Sheets().method_45().method_15(index);
									int sheetIndex = Context.Sheets().method_45().method_16(index);
									if (node.method_6() != null)
									{
										string functionName = node.method_6().method_4();
										if (!(functionName == ":") && !(functionName == "OFFSET"))
										{
											if (!(functionName == "ROW"))
											{
												if (!(functionName == "COLUMN"))
												{
													if (!(functionName == "ROWS"))
													{
														if (functionName == "COLUMNS")
														{
															// Widths come from inclusive bounds. Columns 2
															// through 4 give 4 - 2 + 1 = 3.
															result = num6 - (double)num5 + 1.0;
															return result;
														}
													}
													else
													{
														result = num4 - (double)num3 + 1.0;
														return result;
													}
												}
												else
												{
													result = num5 + 1.0;
													return result;
												}
											}
											else
											{
												result = num3 + 1.0;
												return result;
											}
										}
										else
										{
											ViewState2 view = default(ViewState2);
											view.struct80_0 = default(CellArea2);
											view.struct80_0.StartRow = num3;
											view.struct80_0.EndRow = num4;
											view.struct80_0.StartColumn = num5;
											view.struct80_0.EndColumn = num6;
											view.Y = sheetIndex;
											result = view;
											return result;
										}
									}
									// For a multi-cell name, a reference whose extern index
									// differs from method_52() is read through RangeFormatter.
									// Otherwise the range is evaluated on the resolved sheet.
									if (num3 != num4 || num5 != num6)
									{
										if (externIndex != Context.Sheets().method_52())
										{
											result = RangeFormatter.smethod_2(node, externIndex, Context.Sheets(), sheetIndex, num3, num5, num4, num6, evaluationCache, null);
											return result;
										}
										result = EvaluateFunction(node, Context.Sheets().method_35(sheetIndex), cell, (ushort)num3, (ushort)num4, (byte)num5, (byte)num6, isSharedMaster, true);
										return result;
									}
									else
									{
										// A single-cell name is read directly when it lies in the
										// current workbook's extern index, and through
										// RangeFormatter.smethod_3 otherwise.
										if (externIndex == Context.Sheets().method_52())
										{
											result = EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, num3, num5);
											return result;
										}
										result = RangeFormatter.smethod_3(Context.Sheets(), externIndex, sheetIndex, num3, num5);
										return result;
									}
								}
							}
						}
					}
					result = FormulaError.const_6;
					return result;
				}
				result = FormulaError.const_6;
				return result;
			}
			// Unqualified text that parses as a cell and is not also a named range (method_124
			// returns null) refers to the formula's own sheet.
			if (CellRefValidator.smethod_3(text) && Context.Sheets().method_124(text) == null)
			{
				DateConverter.smethod_3(text.Replace("$", ""), out int row2, out int column2);
				if (node.method_6() != null)
				{
					string functionName = node.method_6().method_4();
					if (!(functionName == ":") && !(functionName == "OFFSET"))
					{
						if (!(functionName == "ROW"))
						{
							if (!(functionName == "COLUMN"))
							{
								// Names other than ":", OFFSET, ROW and COLUMN return the cell's
								// value from the formula's own sheet, which may be null when there
								// is no cell.
								result = EvaluateReferenceFunction(null, currentSheet, cell, row2, column2);
								return result;
							}
							result = column2 + 1.0;
							return result;
						}
						else
						{
							result = row2 + 1.0;
							return result;
						}
					}
					else
					{
						ViewState2 view = default(ViewState2);
						view.struct80_0 = default(CellArea2);
						view.struct80_0.StartRow = row2;
						view.struct80_0.EndRow = row2;
						view.struct80_0.StartColumn = column2;
						view.struct80_0.EndColumn = column2;
						// Without a sheet, Y keeps its default value.
						if (currentSheet != null)
						{
							view.Y = currentSheet.method_127();
						}
						result = view;
						return result;
					}
				}
				result = EvaluateReferenceFunction(null, currentSheet, cell, row2, column2);
				return result;
			}
			else
			{
				// An unqualified range such as A1:C5. It follows the same endpoint and whole-row
				// or whole-column rules as the qualified form, but works against the formula
				// cell's own sheet.
				if (text.IndexOf(":") != -1)
				{
					string[] array4 = text.Split(':');
					bool startFlag1 = false;
					bool startFlag2 = false;
					bool startWholeRow = false;
					bool startWholeColumn = false;
					bool endFlag1 = false;
					bool endFlag2 = false;
					bool endWholeRow = false;
					bool endWholeColumn = false;
					bool flag4 = ReferenceParser.smethod_3(array4[0], out int firstRow2, out int firstColumn2, true, ref startFlag1, ref startFlag2, ref startWholeRow, ref startWholeColumn);
					bool flag5 = ReferenceParser.smethod_3(array4[1], out int lastRow2, out int lastColumn2, true, ref endFlag1, ref endFlag2, ref endWholeRow, ref endWholeColumn);
					if (flag4 && flag5)
					{
						if (startWholeRow != endWholeRow || startWholeColumn != endWholeColumn)
						{
							result = FormulaError.const_6;
							return result;
						}
						if (endWholeRow)
						{
							lastColumn2 = 255;
						}
						if (endWholeColumn)
						{
							lastRow2 = 65535;
						}
						// The clamp reads the sheet through cell, so this path depends on a
						// non-null cell.
						if (lastRow2 > cell.GetWorksheet().method_8().method_10().method_141(0))
						{
							lastRow2 = cell.GetWorksheet().method_8().method_10().method_141(0);
						}
						if (node.method_6() != null)
						{
							string functionName = node.method_6().method_4();
							if (functionName == "MATCH" || functionName == "VLOOKUP" || functionName == "OFFSET" || functionName == ":")
							{
								ViewState2 view = default(ViewState2);
								view.struct80_0 = default(CellArea2);
								view.struct80_0.StartRow = firstRow2;
								view.struct80_0.EndRow = lastRow2;
								view.struct80_0.StartColumn = firstColumn2;
								view.struct80_0.EndColumn = lastColumn2;
								if (currentSheet != null)
								{
									view.Y = cell.GetWorksheet().method_8().method_127();
								}
								result = view;
								return result;
							}
							// COUNT and COUNTA read the raw range through GetRangeValues instead
							// of EvaluateWithFlag.
							if (functionName == "COUNT" || functionName == "COUNTA")
							{
								result = GetRangeValues(node, currentSheet, cell, (ushort)firstRow2, (ushort)lastRow2, (byte)firstColumn2, (byte)lastColumn2);
								return result;
							}
						}
						result = EvaluateWithFlag(node, currentSheet, cell, (ushort)firstRow2, (ushort)lastRow2, (byte)firstColumn2, (byte)lastColumn2, true);
						return result;
					}
					result = FormulaError.const_6;
					return result;
				}
				else
				{
					// Any remaining text is treated as a named range. Unknown names give const_6.
					CellRange2 range = Context.Sheets().method_124(text);
					if (range != null)
					{
						bool useFirstCell = false;
						// useFirstCell decides between the first cell's value (true) and all of
						// the range's values (false).
						if (!isSharedMaster)
						{
							if (node.method_6() != null && node.method_6().method_4() != null)
							{
								string functionName = node.method_6().method_4();
								switch (functionName)
								{
								case "COLUMNS":
									result = (double)range.ColumnCount();
									return result;
								case "ROWS":
									result = (double)range.RowCount();
									return result;
								case ":":
								case "OFFSET":
									result = new ViewState2
									{
										struct80_0 = range.Area(),
										Y = range.Workbook().method_127()
									};
									return result;
								case "COUNTIF":
									// When this node is COUNTIF's first argument, COUNTIF receives
									// the area. In any other position it receives only the first
									// cell's value.
									if (node.method_6().method_8()[0] == (object)node)
									{
										result = new ViewState2
										{
											struct80_0 = range.Area(),
											Y = range.Workbook().method_127()
										};
										return result;
									}
									useFirstCell = true;
									break;
								case "MATCH":
								case "VLOOKUP":
								case "HLOOKUP":
								case "INDEX":
									// Lookup functions fall through with useFirstCell false, so
									// they receive the whole range's values.
									break;
								case "COLUMN":
									result = (double)(range.FirstColumn() + 1);
									return result;
								case "ROW":
									result = (double)(range.FirstRow() + 1);
									return result;
								default:
									// For unlisted functions, EvalHelper.smethod_0 decides whether
									// a single value is taken.
									useFirstCell = EvalHelper.smethod_0(node, true);
									break;
								}
							}
							else
							{
								// With no enclosing function name, the reference reduces to its
								// top-left cell.
								useFirstCell = true;
							}
						}
						if (useFirstCell)
						{
							Cell firstCell = range.method_47(0, 0);
							result = EvaluateReferenceFunction(null, firstCell.GetWorksheet().method_8(), cell, firstCell.GetRow(), firstCell.GetColumn());
							return result;
						}
						// Inclusive end bounds: a range starting at row 4 with 3 rows ends at row
						// 4 + 3 - 1 = 6.
						result = GetRangeValues(node, range.Workbook(), cell, range.FirstRow(), range.FirstRow() + range.RowCount() - 1, range.FirstColumn(), range.FirstColumn() + range.ColumnCount() - 1);
						return result;
					}
					result = FormulaError.const_6;
					return result;
				}
			}
		}
		// Numbers, booleans, arrays and null cannot name a reference, so they give const_6.
		result = FormulaError.const_6;
		return result;
	}

	/// <summary>
	/// Evaluates the first argument and returns it as converted by ValueConverter.smethod_23 with
	/// the context's option value.
	/// </summary>
	private object EvaluateCoercedFirst(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object result = ValueConverter.smethod_23(Evaluate(argument, cell), Context.Options().method_1());
		return result;
	}

	/// <summary>
	/// Reads four required numeric arguments and up to two optional ones, both of which default to
	/// 0. All six go to FinanceFunctions.CumulativeInterest in order. The first non-numeric result
	/// of a conversion is returned as is.
	/// </summary>
	private object EvaluateDistributionFunction(FormulaNode node, Cell cell)
	{
		int count = node.method_8().Count;
		object obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[0], cell), Context.Options().method_1());
		object result;
		if (obj is double)
		{
			double num = (double)obj;
			obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[1], cell), Context.Options().method_1());
			if (obj is double)
			{
				double num2 = (double)obj;
				obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[2], cell), Context.Options().method_1());
				if (obj is double)
				{
					double num3 = (double)obj;
					// The second argument must lie between 1 and the third, inclusive. For
					// example, 1 and 12 pass, while 0 and 12 or 13 and 12 give const_5.
					if (num2 >= 1.0 && num2 <= num3)
					{
						obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[3], cell), Context.Options().method_1());
						if (obj is double)
						{
							double num4 = (double)obj;
							double num5 = 0.0;
							double num6 = 0.0;
							if (count > 4)
							{
								obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[4], cell), Context.Options().method_1());
								if (obj is double)
								{
									num5 = (double)obj;
								}
								else
								{
									result = obj;
									return result;
								}
								// The sixth argument is read only when a fifth is present, because
								// it sits at position 5.
								if (count > 5)
								{
									obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[5], cell), Context.Options().method_1());
									if (obj is double)
									{
										num6 = (double)obj;
									}
									else
									{
										result = obj;
										return result;
									}
								}
							}
							// Only a negative sixth argument is rejected. 0 and positive values
							// are passed through.
							if (num6 < 0.0)
							{
								result = FormulaError.const_5;
								return result;
							}
							result = FinanceFunctions.CumulativeInterest(num, num2, num3, num4, num5, num6);
							return result;
						}
						result = obj;
						return result;
					}
					result = FormulaError.const_5;
					return result;
				}
				result = obj;
				return result;
			}
			result = obj;
			return result;
		}
		result = obj;
		return result;
	}

	/// <summary>
	/// Two input shapes are handled. With an array, the first number becomes the leading value, and
	/// the remaining numbers plus an optional guess (default 0.1) go to YieldSolver.SolveYield.
	/// With a scalar, no result is computed and an error is chosen from the second argument.
	/// </summary>
	private object EvaluateStatisticalTest(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj is Array)
		{
			Array array = (Array)obj;
			object value = array.GetValue(0);
			double num = 0.0;
			if (value is Array)
			{
				object obj2 = ValueConverter.smethod_31(((Array)value).GetValue(0), Context.Options().method_1());
				if (obj2 is double)
				{
					num = (double)obj2;
					ArrayList arrayList = new ArrayList();
					// Multi-row input, such as a column, takes element 0 of each row after the
					// first. DateTime values become serial numbers, and other types are skipped
					// without error.
					if (array.Length > 1)
					{
						for (int i = 1; i < array.Length; i++)
						{
							value = array.GetValue(i);
							if (value is Array)
							{
								object value2 = ((Array)value).GetValue(0);
								if (value2 != null)
								{
									if (value2 is FormulaError)
									{
										result = value2;
										return result;
									}
									switch (Type.GetTypeCode(value2.GetType()))
									{
									case TypeCode.Double:
										arrayList.Add(value2);
										break;
									case TypeCode.DateTime:
										arrayList.Add(DateConverter.smethod_15((DateTime)value2, Context.Options().method_1()));
										break;
									}
								}
							}
						}
					}
					else
					{
						// Single-row input takes the elements after the first. Here any value that
						// does not convert to a double is returned at once.
						array = (Array)array.GetValue(0);
						for (int j = 1; j < array.Length; j++)
						{
							value = array.GetValue(j);
							if (value != null)
							{
								value = ValueConverter.smethod_31(value, Context.Options().method_1());
								if (!(value is double))
								{
									result = value;
									return result;
								}
								arrayList.Add(value);
							}
						}
					}
					// At least one value besides the leading number is required.
					if (arrayList.Count < 1)
					{
						result = FormulaError.const_5;
						return result;
					}
					double[] values = (double[])arrayList.ToArray(typeof(double));
					double num2 = 0.1;
					if (node.method_8().Count > 1)
					{
						argument = (FormulaNode)node.method_8()[1];
						obj = Evaluate(argument, cell);
						// A guess that does not evaluate to a double is ignored, and 0.1 stays in
						// use.
						if (obj is double)
						{
							num2 = (double)obj;
						}
					}
					YieldSolver solver = new YieldSolver();
					result = solver.SolveYield(num, values, num2);
					return result;
				}
				else
				{
					result = obj2;
					return result;
				}
			}
			result = FormulaError.const_5;
			return result;
		}
		else
		{
			if (obj is FormulaError)
			{
				result = obj;
				return result;
			}
			if (obj is double)
			{
				if (node.method_8().Count <= 1)
				{
					result = FormulaError.const_5;
					return result;
				}
				argument = (FormulaNode)node.method_8()[1];
				obj = Evaluate(argument, cell);
				if (obj is double)
				{
					// The sum is at most the smallest positive double only when the second
					// argument is -1 or less, which yields const_8. Any other number yields
					// const_5.
					if ((double)obj + 1.0 <= 4.94065645841247E-324)
					{
						result = FormulaError.const_8;
						return result;
					}
					result = FormulaError.const_5;
					return result;
				}
				if (obj is FormulaError)
				{
					result = obj;
					return result;
				}
			}
			result = FormulaError.const_8;
			return result;
		}
	}

	/// <summary>
	/// Errors are classified by CellInfo.smethod_1 and jagged arrays by CellInfo.smethod_0. Every
	/// other value gives false.
	/// </summary>
	private object EvaluateErrorCheck(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj is FormulaError)
		{
			result = CellInfo.smethod_1((FormulaError)obj);
			return result;
		}
		if (obj is object[][])
		{
			result = CellInfo.smethod_0((object[][])obj);
			return result;
		}
		result = false;
		return result;
	}

	/// <summary>
	/// The listed error values switch evaluation to the second argument. Any error value not
	/// listed, and any non-error value, is returned unchanged.
	/// </summary>
	private object EvaluateIfError(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		if (obj is FormulaError)
		{
			switch ((FormulaError)obj)
			{
			default:
				return obj;
			case FormulaError.const_0:
			case FormulaError.const_2:
			case FormulaError.const_3:
			case FormulaError.const_4:
			case FormulaError.const_5:
			case FormulaError.const_6:
			case FormulaError.const_8:
				argument = (FormulaNode)node.method_8()[1];
				return Evaluate(argument, cell);
			}
		}
		else
		{
			return obj;
		}
	}

	/// <summary>
	/// Arrays count as true without being inspected. Among errors, only the listed values give
	/// true, so const_2 gives false here.
	/// </summary>
	private object EvaluateIsErrorLike(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj is Array)
		{
			result = true;
			return result;
		}
		if (obj is FormulaError)
		{
			switch ((FormulaError)obj)
			{
			case FormulaError.const_0:
			case FormulaError.const_3:
			case FormulaError.const_4:
			case FormulaError.const_5:
			case FormulaError.const_6:
			case FormulaError.const_8:
				result = true;
				return result;
			}
		}
		result = false;
		return result;
	}

	/// <summary>
	/// Only const_2 triggers the fallback. The second argument is evaluated only in that case.
	/// </summary>
	private object EvaluateIfNa(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		if (obj is FormulaError && (FormulaError)obj == FormulaError.const_2)
		{
			argument = (FormulaNode)node.method_8()[1];
			return Evaluate(argument, cell);
		}
		return obj;
	}

	/// <summary>
	/// Returns true only for const_2. Other errors and all non-errors give false.
	/// </summary>
	private object EvaluateIsNa(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj is FormulaError)
		{
			result = ((FormulaError)obj == FormulaError.const_2);
			return result;
		}
		result = false;
		return result;
	}

	/// <summary>
	/// Arrays are judged by ArrayHelper.smethod_10. For scalars, only Double and DateTime count, so
	/// strings, booleans and null give false.
	/// </summary>
	private object EvaluateIsNumber(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj == null)
		{
			result = false;
			return result;
		}
		if (obj is Array)
		{
			result = ArrayHelper.smethod_10(obj);
			return result;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.DateTime)
		{
			result = false;
			return result;
		}
		result = true;
		return result;
	}

	/// <summary>
	/// Branches on the first byte of the argument's token bytes. Code 17 is evaluated normally, and
	/// code 21 returns its child count as an int. Every other code gives 1.0.
	/// </summary>
	private object EvaluateArraySize(FormulaNode node, Cell cell)
	{
		FormulaNode expr = (FormulaNode)node.method_8()[0];
		byte b = expr.method_10()[0];
		object result;
		if (b == 17)
		{
			result = Evaluate(expr, cell);
			return result;
		}
		if (b == 21)
		{
			result = expr.method_8().Count;
			return result;
		}
		result = 1.0;
		return result;
	}

	/// <summary>
	/// Dispatches on this node's own function name after evaluating the single argument. Names not
	/// listed return null.
	/// </summary>
	private object EvaluateInformation(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		string text = node.method_4();
		object result;
		switch (text)
		{
		case "TYPE":
			result = OperandConverter.GetTypeWeight(obj);
			return result;
		case "ISTEXT":
			result = OperandConverter.IsText(obj);
			return result;
		case "ISEVEN":
			result = OperandConverter.IsEven(obj, Context.Options().method_1());
			return result;
		case "ISNONTEXT":
			result = OperandConverter.IsNonText(obj);
			return result;
		case "ISLOGICAL":
			// ISLOGICAL passes an error through rather than answering false.
			if (obj is FormulaError)
			{
				result = obj;
				return result;
			}
			result = (obj != null && obj is bool);
			return result;
		case "ERROR.TYPE":
			result = OperandConverter.GetEnumScore(obj);
			return result;
		case "ISODD":
			result = OperandConverter.IsOdd(obj, Context.Options().method_1());
			return result;
		case "N":
			result = OperandConverter.ToNumber(obj, Context.Options().method_1());
			return result;
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Decides from the argument's first token byte where possible, without evaluating it. When the
	/// token bytes are null or empty, the argument is evaluated, and the result type or the name
	/// INDEX decides.
	/// </summary>
	private object EvaluateIsReference(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object result;
		if (argument.method_10() != null && argument.method_10().Length != 0)
		{
			switch (argument.method_10()[0])
			{
			case 22:
			case 23:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
			case 64:
			case 96:
				result = false;
				return result;
			case 35:
			case 67:
			case 99:
			{
				// With no defined names, no name index can resolve.
				if (Context.Sheets().method_13().Count == 0)
				{
					result = false;
					return result;
				}
				// Bytes 1 and 2 hold a one-based name index, hence the - 1. The name counts as a
				// reference when method_60 yields bounds.
				ushort nameIndex = BitConverter.ToUInt16(argument.method_10(), 1);
				if (Context.Sheets().method_13().method_9(nameIndex - 1).method_60(0, 0, false) != null)
				{
					result = true;
					return result;
				}
				result = false;
				return result;
			}
			case 36:
			case 37:
			case 44:
			case 45:
			case 58:
			case 59:
			case 68:
			case 69:
			case 76:
			case 77:
			case 90:
			case 91:
			case 100:
			case 101:
			case 108:
			case 109:
			case 122:
			case 123:
				result = true;
				return result;
			default:
			{
				// Unlisted codes are evaluated. Only a CellArea2 result counts as a reference.
				object value = Evaluate(argument, cell);
				if (value == null)
				{
					result = false;
					return result;
				}
				if (value is CellArea2)
				{
					result = true;
					return result;
				}
				result = false;
				return result;
			}
			}
		}
		object obj = Evaluate(argument, cell);
		if (obj == null)
		{
			result = false;
			return result;
		}
		if (obj is string)
		{
			// A string counts as a reference only when the argument itself is INDEX.
			result = argument.method_4() == "INDEX";
			return result;
		}
		if (obj is CellArea2)
		{
			result = true;
			return result;
		}
		if (argument.method_4() == "INDEX")
		{
			result = true;
			return result;
		}
		result = false;
		return result;
	}

	/// <summary>
	/// True only when the argument evaluates to null. An empty string gives false.
	/// </summary>
	private object EvaluateIsBlank(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object result;
		if (Evaluate(argument, cell) == null)
		{
			result = true;
			return result;
		}
		result = false;
		return result;
	}

	/// <summary>
	/// Parses text with DateTime.Parse under the current culture, converts it to a serial number
	/// and floors it, so a time of day is dropped: a serial of 40000.75 gives 40000. A null
	/// argument gives 0, and non-text, unparsable or non-positive results give const_8.
	/// </summary>
	private object EvaluateDateValue(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj == null)
		{
			result = 0.0;
			return result;
		}
		if (obj is FormulaError)
		{
			result = obj;
			return result;
		}
		if (Type.GetTypeCode(obj.GetType()) != TypeCode.String)
		{
			result = FormulaError.const_8;
			return result;
		}
		string s = (string)obj;
		try
		{
			double num = Math.Floor(DateConverter.smethod_15(DateTime.Parse(s), Context.Options().method_1()));
			if (num <= 0.0)
			{
				result = FormulaError.const_8;
				return result;
			}
			result = num;
			return result;
		}
		catch
		{
		}
		result = FormulaError.const_8;
		return result;
	}

	/// <summary>
	/// Parses text like DATEVALUE but keeps only the fractional part, so 40000.75 gives 0.75.
	/// DateTime.Parse fills in the current date for time-only text, so such text still produces a
	/// positive serial.
	/// </summary>
	private object EvaluateTimeValue(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.method_8()[0];
		object obj = Evaluate(argument, cell);
		object result;
		if (obj == null)
		{
			result = 0.0;
			return result;
		}
		if (obj is FormulaError)
		{
			result = obj;
			return result;
		}
		if (Type.GetTypeCode(obj.GetType()) != TypeCode.String)
		{
			result = FormulaError.const_8;
			return result;
		}
		string s = (string)obj;
		try
		{
			double num = DateConverter.smethod_15(DateTime.Parse(s), Context.Options().method_1());
			if (num <= 0.0)
			{
				result = FormulaError.const_8;
				return result;
			}
			result = num - (int)num;
			return result;
		}
		catch
		{
		}
		result = FormulaError.const_8;
		return result;
	}

	/// <summary>
	/// Takes two serial numbers and a unit string, compared case-insensitively. Units D, M and Y
	/// are handled, and any other unit, or a null unit, gives const_5.
	/// </summary>
	private object EvaluateDateDif(FormulaNode node, Cell cell)
	{
		object obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[0], cell), Context.Options().method_1());
		object result;
		if (obj is double)
		{
			double d = (double)obj;
			obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[1], cell), Context.Options().method_1());
			if (obj is double)
			{
				double d2 = (double)obj;
				obj = Evaluate((FormulaNode)node.method_8()[2], cell);
				if (obj == null)
				{
					result = FormulaError.const_5;
					return result;
				}
				if (obj is string)
				{
					string unit = ((string)obj).ToUpper();
					if (unit == "D")
					{
						// Whole days are rounded up, and an end earlier than the start is
						// rejected. For example, 10.2 to 12.5 gives Math.Ceiling(2.3) = 3.
						double num4 = Math.Ceiling(d2 - d);
						if (num4 < 0.0)
						{
							result = FormulaError.const_5;
							return result;
						}
						result = num4;
						return result;
					}
					object num;
					if (unit == "M")
					{
						try
						{
							DateTime dateTime = DateConverter.smethod_14(d, Context.Options().method_1());
							DateTime dateTime2 = DateConverter.smethod_14(d2, Context.Options().method_1());
							// A month is counted only once the end day reaches the start day. Day
							// 31 of month 1 to day 15 of month 3 in the same year gives 2 - 1 = 1.
							int num3 = (dateTime2.Day < dateTime.Day) ? -1 : 0;
							num = (double)((dateTime2.Year - dateTime.Year) * 12 + dateTime2.Month - dateTime.Month) + (double)num3;
						}
						catch
						{
							// A failure converting either serial to a DateTime gives const_8.
							num = FormulaError.const_8;
						}
					}
					else if (unit == "Y")
					{
						try
						{
							DateTime dateTime = DateConverter.smethod_14(d, Context.Options().method_1());
							DateTime dateTime2 = DateConverter.smethod_14(d2, Context.Options().method_1());
							int num2 = 0;
							// The year difference drops by one when the end's month and day come
							// before the start's. Month 6 day 10 to month 6 day 9, three years on,
							// gives 3 - 1 = 2.
							if (dateTime.Month > dateTime2.Month)
							{
								num2 = -1;
							}
							else if (dateTime.Month == dateTime2.Month && dateTime.Day > dateTime2.Day)
							{
								num2 = -1;
							}
							num = (double)(dateTime2.Year - dateTime.Year) + (double)num2;
						}
						catch
						{
							num = FormulaError.const_8;
						}
					}
					else
					{
						result = FormulaError.const_5;
						return result;
					}
					result = num;
					return result;
				}
				result = FormulaError.const_5;
				return result;
			}
			result = obj;
			return result;
		}
		result = obj;
		return result;
	}

	/// <summary>
	/// Evaluates exactly three arguments, replacing null with 0.0 and returning the first error
	/// found. The values are then passed to the DateFunctions helpers.
	/// </summary>
	private object EvaluateTripleArgument(FormulaNode node, Cell cell)
	{
		object[] array = new object[3];
		int i;
		for (i = 0; i < array.Length; i++)
		{
			FormulaNode argument = (FormulaNode)node.method_8()[i];
			array[i] = Evaluate(argument, cell);
			if (array[i] == null)
			{
				array[i] = 0.0;
			}
			else if (array[i] is FormulaError)
			{
				return array[i];
			}
		}
		// Builds an element-wise result only when the cell is a shared-formula master and all
		// three values are jagged arrays. Otherwise one value is composed. This check reads cell,
		// so cell must not be null.
		if (cell.IsSharedFormulaMaster() && array[0] is object[][] && array[1] is object[][] && array[2] is object[][])
		{
			return DateFunctions.BuildDateArray(array, Context);
		}
		return DateFunctions.ComposeDate(array, Context);
	}

	/// <summary>
	/// Requires two numbers and accepts an optional third that becomes a flag, true when it is
	/// non-zero. All three go to DateBuilder.smethod_1 with the option value.
	/// </summary>
	private object EvaluateRoundingFunction(FormulaNode node, Cell cell)
	{
		object obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[0], cell), Context.Options().method_1());
		object result;
		if (obj is double)
		{
			double lastBidding = (double)obj;
			obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[1], cell), Context.Options().method_1());
			if (obj is double)
			{
				double num = (double)obj;
				bool flag = false;
				if (node.method_8().Count > 2)
				{
					obj = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[2], cell), Context.Options().method_1());
					if (!(obj is double))
					{
						result = obj;
						return result;
					}
					if ((double)obj != 0.0)
					{
						flag = true;
					}
				}
				result = DateBuilder.smethod_1(lastBidding, num, flag, Context.Options().method_1());
				return result;
			}
			result = obj;
			return result;
		}
		result = obj;
		return result;
	}

	/// <summary>
	/// Formats a number as dollar text with a default of 2 decimals. Negative values are shown as
	/// their absolute value in parentheses. Number formatting follows the current culture.
	/// </summary>
	private object EvaluateDollarFormat(FormulaNode node, Cell cell)
	{
		int num = 2;
		object objectValue = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[0], cell), Context.Options().method_1());
		object result;
		if (objectValue is FormulaError)
		{
			result = objectValue;
			return result;
		}
		double num2 = (double)objectValue;
		if (node.method_8().Count == 2)
		{
			objectValue = ValueConverter.smethod_31(Evaluate((FormulaNode)node.method_8()[1], cell), Context.Options().method_1());
			if (objectValue is FormulaError)
			{
				result = objectValue;
				return result;
			}
			// NumberConverter.smethod_1's result is truncated toward zero by the int cast. Any
			// count above 127 is rejected.
			num = (int)NumberConverter.smethod_1(objectValue);
		}
		if (num > 127)
		{
			result = FormulaError.const_8;
			return result;
		}
		bool flag = false;
		if (num2 < 0.0)
		{
			flag = true;
			num2 = Math.Abs(num2);
		}
		string str;
		if (num >= 0)
		{
			if (num == 0)
			{
				str = "#,##0";
			}
			else
			{
				// With 2 decimals the pattern is #,##0.00, so 1234.567 gives $1,234.57.
				str = "#,##0." + new string('0', num);
			}
			if (flag)
			{
				result = "($" + num2.ToString(str) + ")";
			}
			else
			{
				result = "$" + num2.ToString(str);
			}
		}
		else
		{
			// A negative count rounds to a power of ten without digit grouping. With 1234.5 and
			// -2, (int)(12.345 + 0.5) = 12, and 12 * 100 gives $1200.
			num2 = (double)((int)(num2 / Math.Pow(10.0, (double)(-num)) + 0.5)) * Math.Pow(10.0, (double)(-num));
			if (flag)
			{
				result = "($" + num2.ToString() + ")";
			}
			else
			{
				result = "$" + num2.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the argument's array as a jagged double matrix through ValueConverter.smethod_13. A
	/// null or non-array result gives null.
	/// </summary>
	private double[][] ResolveMatrix(FormulaNode node, Cell cell)
	{
		object obj = Evaluate(node, cell);
		double[][] result;
		if (obj == null)
		{
			result = null;
			return result;
		}
		if (obj is Array)
		{
			result = ValueConverter.smethod_13(obj, Context.Options().method_1());
			return result;
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Converts the evaluated argument with ValueConverter.smethod_16 using the cell and option
	/// value. The method returns null unless that conversion yields a double[].
	/// </summary>
	private double[] ResolveVector(FormulaNode node, Cell cell)
	{
		object obj = Evaluate(node, cell);
		double[] result;
		if (obj == null)
		{
			result = null;
			return result;
		}
		obj = ValueConverter.smethod_16(obj, cell, Context.Options().method_1(), true);
		if (obj is double[])
		{
			result = (double[])obj;
			return result;
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Resolves the first argument to a matrix, transforms it with ArrayHelper2.smethod_9 and
	/// converts the result with ValueConverter.smethod_11. A non-matrix argument gives null rather
	/// than an error.
	/// </summary>
	private object EvaluateMatrixFunction(FormulaNode node, Cell cell)
	{
		FormulaNode expression = (FormulaNode)node.method_8()[0];
		double[][] array = ResolveMatrix(expression, cell);
		object result;
		if (array == null)
		{
			result = null;
			return result;
		}
		result = ValueConverter.smethod_11(ArrayHelper2.smethod_9(array));
		return result;
	}
}
