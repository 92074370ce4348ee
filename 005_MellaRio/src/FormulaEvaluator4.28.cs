/*
 * Evaluates three kinds of formula node and decodes range coordinates from record bytes.
 * EvaluateNode picks an entry by position from the numbers in an array argument.
 * EvaluateAggregate2 maps a function number to a count or to an ArrayFunctions call over collected
 * numbers. EvaluateSubstitute replaces text. Each evaluator gets its argument values by calling
 * xgw on a child node and returns ErrorValue results. EvaluateNode alone throws, when the node
 * does not have exactly two children.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// The first child gives the values and the second gives the position. truncate chooses between
	/// truncating the position and rounding it up, so 2.3 becomes 2 or 3.
	/// </summary>
	private object EvaluateNode(RecordNode node, Cell4 cell, bool truncate)
	{
		if (node.Children != null && node.Children.Count == 2)
		{
			object valuesNode = node.Children[0];
			object values = this.xgw((RecordNode)valuesNode, cell);
			if (values != null)
			{
				if (values is ErrorValue)
				{
					return values;
				}
				// A reference is resolved through EvaluateReference before the type checks below,
				// so a range can reach the array branch.
				if (values is RangeReference)
				{
					values = this.EvaluateReference(node, (RangeReference)values, cell);
				}
			}
			object positionNode = node.Children[1];
			object positionValue = this.xgw((RecordNode)positionNode, cell);
			if (positionValue is ErrorValue)
			{
				return positionValue;
			}
			if (values is object[][])
			{
				object[][] rows = (object[][])values;
				// A position that is not a double gives error 8, even when the values form a valid
				// array.
				if (!(positionValue is double))
				{
					return (ErrorValue)8;
				}
				int position;
				if (truncate)
				{
					position = (int)ValueConverter3.ToDouble(positionValue);
				}
				else
				{
					position = (int)Math.Ceiling(ValueConverter3.ToDouble(positionValue));
				}
				if (position <= 0)
				{
					return (ErrorValue)5;
				}
				// Row width comes from the first row. Every non-null row is read up to that width,
				// and entries that are not doubles are skipped.
				object[] firstRow = rows[0];
				SortedDoubleList sorted = new SortedDoubleList(position, !truncate);
				for (int i = 0; i < rows.Length; i++)
				{
					if (rows[i] == null)
					{
						continue;
					}
					for (int j = 0; j < firstRow.Length; j++)
					{
						object item = rows[i][j];
						if (item is double)
						{
							sorted.Insert((double)item);
						}
					}
				}
				// For example, position 3 with only two numbers collected gives error 5. With
				// three or more, it returns kco(2).
				if (sorted.Count >= position)
				{
					return sorted.kco(position - 1);
				}
				return (ErrorValue)5;
			}
			// A single number answers only position 1 after rounding, so 0.5 counts as 1 when
			// rounding up. Any other case ends at error 5.
			if (values is double && positionValue is double)
			{
				int singlePosition;
				if (truncate)
				{
					singlePosition = (int)ValueConverter3.ToDouble(positionValue);
				}
				else
				{
					singlePosition = (int)Math.Ceiling(ValueConverter3.ToDouble(positionValue));
				}
				if (singlePosition == 1)
				{
					return values;
				}
			}
			return (ErrorValue)5;
		}
		throw new FormulaException((ErrorCode3)5, Resources.WorkbookNotDefinedForReference + cell.uay().agqk().loo() + "!" + cell.FormatPosition());
	}

	/// <summary>
	/// Rows are read from offsets 1 and 5 and columns from 9 and 11. The mode byte at 10 applies to
	/// the first row and column, and the byte at 12 applies to the last ones.
	/// </summary>
	internal void ReadRangeRecord(Cell4 cell, byte[] data, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
	{
		byte firstMode = data[10];
		firstRow = ValueCodec.ResolveSharedRow(data, 1, cell.uax(), firstMode);
		byte lastMode = data[12];
		lastRow = ValueCodec.ResolveSharedRow(data, 5, cell.uax(), lastMode);
		firstColumn = ValueCodec.ResolveSharedColumn(data, 9, cell.ube(), firstMode);
		lastColumn = ValueCodec.ResolveSharedColumn(data, 11, cell.ube(), lastMode);
	}

	/// <summary>
	/// The layout takes 12 bytes from offset: two Int32 rows in machine byte order, then two
	/// columns read through ReadShortRef.
	/// </summary>
	internal void ReadRangeBytes(byte[] data, int offset, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
	{
		firstRow = BitConverter.ToInt32(data, offset);
		lastRow = BitConverter.ToInt32(data, offset + 4);
		firstColumn = ValueCodec.ReadShortRef(data, offset + 8);
		lastColumn = ValueCodec.ReadShortRef(data, offset + 10);
	}

	private object EvaluateAggregate2(RecordNode node, Cell4 cell)
	{
		object functionNode = node.Children[0];
		object functionValue = this.xgw((RecordNode)functionNode, cell);
		functionValue = ValueConverter.amjs(functionValue, this.Context.afok().zqz());
		if (functionValue is ErrorValue)
		{
			return functionValue;
		}
		int functionNumber = (int)ValueConverter3.ToDouble(functionValue);
		bool ignoreHidden = false;
		// Accepted numbers are 1 to 111. Values of 100 and above set ignoreHidden and are reduced
		// modulo 100, so 109 becomes 9 with ignoreHidden set. 100 reduces to 0, which passes the
		// check below but ends at error 8 in the final switch.
		if (functionNumber > 111 || functionNumber < 1)
		{
			return (ErrorValue)8;
		}
		if (functionNumber >= 100)
		{
			ignoreHidden = true;
		}
		functionNumber %= 100;
		if (functionNumber > 11)
		{
			return (ErrorValue)8;
		}
		// values gathers numbers for every function except 2 and 3. count counts numbers and dates
		// for function 2, and any non-null value for function 3.
		ArrayList values = new ArrayList();
		int count = 0;
		for (int i = 1; i < node.Children.Count; i++)
		{
			object argument = this.xgw((RecordNode)node.Children[i], cell);
			if (argument == null)
			{
				continue;
			}
			Worksheet2 sheet = null;
			int firstRow = 0;
			int firstColumn = 0;
			int lastRow = 0;
			int lastColumn = 0;
			// Only references whose sheet is found through tdj are walked cell by cell. Anything
			// else, including a reference with no sheet, goes to the else branch. There it adds
			// nothing to values, but function 3 still counts it.
			if (argument is RangeReference)
			{
				RangeReference reference = (RangeReference)argument;
				sheet = this.Context.afos().tdj(reference.bbga);
				firstRow = reference.bbgc.aeeq;
				firstColumn = reference.bbgc.aees;
				lastRow = reference.bbgc.aeer;
				lastColumn = reference.bbgc.aeet;
			}
			if (sheet != null)
			{
				RecordTable3 table = sheet.loi();
				for (int row = firstRow; row <= lastRow; row++)
				{
					CellRow rowRecord = table.agqj().wdf(row);
					if (rowRecord == null)
					{
						continue;
					}
					// Rows where akdw is true are skipped only when ignoreHidden is set. Rows
					// where akdu is true are always skipped.
					if (ignoreHidden && rowRecord.akdw())
					{
						continue;
					}
					if (rowRecord.akdu())
					{
						continue;
					}
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Cell4 rangeCell = table.agqt(row, column);
						if (rangeCell == null)
						{
							continue;
						}
						// Cells that have a value whose DisplayText2 starts with the current
						// cell's ucn text are left out.
						if (rangeCell.HasCellValue() && rangeCell.DisplayText2().StartsWith(cell.ucn))
						{
							continue;
						}
						object cellValue = this.ResolveCellValue(rangeCell);
						if (cellValue == null)
						{
							continue;
						}
						if (cellValue is ErrorValue)
						{
							// The first error found in any cell ends the whole evaluation with
							// that error.
							return cellValue;
						}
						switch (functionNumber)
						{
							case 2:
								switch (Type.GetTypeCode(cellValue.GetType()))
								{
									case TypeCode.Double:
									case TypeCode.DateTime:
										count++;
										break;
								}
								break;
							case 3:
								count++;
								break;
							default:
								switch (Type.GetTypeCode(cellValue.GetType()))
								{
									case TypeCode.Double:
										values.Add(cellValue);
										break;
									case TypeCode.DateTime:
										// Dates are turned into doubles through DateConverter.avgo
										// with the context setting, so they join the numeric list.
										values.Add(DateConverter.avgo((DateTime)cellValue, this.Context.afok().zqz()));
										break;
								}
								break;
						}
					}
				}
			}
			else
			{
				if (argument is ErrorValue)
				{
					return argument;
				}
				switch (functionNumber)
				{
					case 2:
						switch (Type.GetTypeCode(argument.GetType()))
						{
							case TypeCode.Double:
							case TypeCode.DateTime:
								count++;
								break;
						}
						break;
					case 3:
						count++;
						break;
					default:
						switch (Type.GetTypeCode(argument.GetType()))
						{
							case TypeCode.Double:
								values.Add(argument);
								break;
							case TypeCode.DateTime:
								values.Add(DateConverter.avgo((DateTime)argument, this.Context.afok().zqz()));
								break;
							default:
								// For double[][] arguments the width comes from the first row and
								// null rows are skipped. For object[][] arguments each row uses
								// its own length, and the first error item is returned.
								if (argument is double[][])
								{
									double[][] numberRows = (double[][])argument;
									int width = numberRows[0].Length;
									for (int rowIndex = 0; rowIndex < numberRows.Length; rowIndex++)
									{
										if (numberRows[rowIndex] == null)
										{
											continue;
										}
										for (int columnIndex = 0; columnIndex < width; columnIndex++)
										{
											values.Add(numberRows[rowIndex][columnIndex]);
										}
									}
								}
								else if (argument is object[][])
								{
									object[][] itemRows = (object[][])argument;
									for (int rowIndex = 0; rowIndex < itemRows.Length; rowIndex++)
									{
										object[] itemRow = itemRows[rowIndex];
										for (int columnIndex = 0; columnIndex < itemRow.Length; columnIndex++)
										{
											object item = itemRow[columnIndex];
											if (item == null)
											{
												continue;
											}
											if (item is ErrorValue)
											{
												return item;
											}
											switch (Type.GetTypeCode(item.GetType()))
											{
												case TypeCode.Double:
													values.Add(item);
													break;
												case TypeCode.DateTime:
													values.Add(DateConverter.avgo((DateTime)item, this.Context.afok().zqz()));
													break;
											}
										}
									}
								}
								break;
						}
						break;
				}
			}
		}
		if (functionNumber == 2 || functionNumber == 3)
		{
			return (double)count;
		}
		// Only doubles were added to values, so the conversion to a typed array holds.
		double[] numbers = (double[])values.ToArray(typeof(double));
		switch (functionNumber)
		{
			case 1:
				return ArrayFunctions.apax(numbers);
			case 4:
				return ArrayFunctions.apaz(numbers);
			case 5:
				return ArrayFunctions.apay(numbers);
			case 6:
				return ArrayFunctions.apba(numbers);
			case 7:
				return ArrayFunctions.apbb(numbers);
			case 8:
				return ArrayFunctions.apas(numbers);
			case 9:
				return ArrayFunctions.apaw(numbers);
			case 10:
				return ArrayFunctions.apar(numbers);
			case 11:
				return ArrayFunctions.apat(numbers);
			default:
				return (ErrorValue)8;
		}
	}

	/// <summary>
	/// Text, old text and new text each pass through amju, and any error is returned immediately in
	/// that order.
	/// </summary>
	private object EvaluateSubstitute(RecordNode node, Cell4 cell)
	{
		object textNode = node.Children[0];
		object value = this.xgw((RecordNode)textNode, cell);
		value = ValueConverter.amju(value);
		if (value is ErrorValue)
		{
			return value;
		}
		string text = value.ToString();
		object oldTextNode = node.Children[1];
		value = this.xgw((RecordNode)oldTextNode, cell);
		value = ValueConverter.amju(value);
		if (value is ErrorValue)
		{
			return value;
		}
		string oldText = value.ToString();
		object newTextNode = node.Children[2];
		value = this.xgw((RecordNode)newTextNode, cell);
		value = ValueConverter.amju(value);
		if (value is ErrorValue)
		{
			return value;
		}
		string newText = value.ToString();
		// With three arguments every occurrence is replaced. string.Replace throws on an empty old
		// value, so empty oldText returns the text unchanged.
		if (node.Children.Count == 3)
		{
			if (oldText.Length == 0)
			{
				return text;
			}
			return text.Replace(oldText, newText);
		}
		object instanceNode = node.Children[3];
		value = this.xgw((RecordNode)instanceNode, cell);
		// A boolean instance argument gives error 8 before numeric conversion. Other values are
		// truncated, and results of 0 or less also give error 8.
		if (value != null && value is bool)
		{
			return (ErrorValue)8;
		}
		value = ValueConverter.amjs(value, this.Context.afok().zqz());
		if (value is ErrorValue)
		{
			return value;
		}
		int instance = (int)ValueConverter3.ToDouble(value);
		if (instance <= 0)
		{
			return (ErrorValue)8;
		}
		int position = 0;
		int found = 0;
		// Each search starts after the previous match, so matches never overlap, and too few
		// matches return the text unchanged. For example, text "aaa", old "a", new "b" and
		// instance 2 find index 0 and then 1, leaving position 2. The result is "a" + "b" + "a",
		// which is "aba".
		while (found < instance)
		{
			int index = text.IndexOf(oldText, position);
			if (index == -1)
			{
				return text;
			}
			position = index + oldText.Length;
			found++;
		}
		return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
	}
}
