/*
 * Static helpers for spreadsheet formula arithmetic on arrays, where an array is a jagged set of
 * rows (usually object[][], sometimes double[][]) and each row is a System.Array of cell values.
 * The element-wise methods first pass both operands through ArrayOperands.Normalize, then walk
 * rows and columns and hand each cell pair to an ElementOperations routine. Results usually go
 * into a new jagged array, but MergeElementwise and CombineElementwise write into existing rows.
 * ExpandToCommonSize broadcasts several operands to one shared shape, padding with
 * ErrorValue.NotAvailable. The remaining helpers count cells, build type flags, concatenate text
 * and gather numeric pairs, and none of them keep state between calls.
 */
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio;
using MellaRio.Utilities;
using MellaRio.Core.Spreadsheet.Autofilter;
using MellaRio.Core.Spreadsheet.PivotTables.Generic;
using MellaRio.Core.Spreadsheet.Charts.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Compatibility;
using MellaRio.Core.Convertors;
using MellaRio.Core.General;
using CT_CalcChain = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_CalcChain;
using CT_Chartsheet = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_Chartsheet;
using CT_CacheFields = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_CacheFields;
using PageSetup = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.PageSetup;
using CT_WorkbookPr = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_WorkbookPr;
using CT_WorkbookView = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_WorkbookView;
using CT_WorkbookProtection = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_WorkbookProtection;
using CT_RevisionPtr = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_RevisionPtr;
using CT_FileVersion = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_FileVersion;
using CT_FileSharing = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_FileSharing;
using CT_SmartTagPr = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_SmartTagPr;
using CT_Border = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_Border;
using CT_Comments = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_Comments;
using CT_ColorScheme = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_ColorScheme;
using CT_OfficeStyleSheet = MellaRio.Core.Spreadsheet.XmlSerialization.Generated.CT_OfficeStyleSheet;

namespace MellaRio.Core
{
	/// <summary>
	/// Summary description for XlsArray.
	/// 
	/// </summary>
	internal class XlsArray
	{
		/// <summary>
		/// Two arrays are equal when their lengths match and every byte matches at the same index,
		/// so two empty arrays compare equal.
		/// </summary>
		internal static bool Equal(byte[] ut_1, byte[] ut_2)
		{
			int i = 0;
			if(ut_1.Length != ut_2.Length)
			{
				return false;
			}
			while(i < ut_1.Length)
			{
				if(ut_1[i] != ut_2[i])
				{
					return false;
				}				
				i++;
			}
			return true;
		}
		/// <summary>
		/// Brings every non-null entry of Data to the largest row count and the largest first-row
		/// width found among the object[][] entries, with both starting at 1.
		/// </summary>
		internal static object[] ExpandToCommonSize(object[] Data)
		{
			int iRowNumber = 1;
			int iColumnNumber = 1;
			bool bSameSize = true;
			for (int i = 0; i < Data.Length; i++)
			{
				if (Data[i] == null)
					continue;
				// A non-null entry that is not a jagged array counts as a scalar, and any scalar
				// forces the expansion pass.
				if (!(Data[i] is object[][]))
				{
					bSameSize = false;
					continue;
				}
				object[][] _data = (object[][])Data[i];
				// Only an entry after index 0 that raises a maximum clears bSameSize. A later
				// entry smaller than the first leaves it set.
				if (_data.Length > iRowNumber)
				{
					iRowNumber = _data.Length;
					if (i != 0)
						bSameSize = false;
				}
				// The column count is read from row 0 of each entry only.
				if (_data[0].Length > iColumnNumber)
				{
					iColumnNumber = _data[0].Length;
					if (i != 0)
						bSameSize = false;
				}
			}
			if (bSameSize)
				return Data;
			// Null entries stay null in the expanded output.
			object[] dat = new object[Data.Length];
			for (int i = 0; i < Data.Length; i++)
			{
				if (Data[i] == null)
					continue;
				object[][] result = new object[iRowNumber][];
				if (!(Data[i] is object[][]))
				{
					// A scalar fills every cell. For example, Data = {5, 2x3 array} turns 5 into a
					// 2x3 array of 5s.
					for (int j = 0; j < iRowNumber; j++)
					{
						result[j] = new object[iColumnNumber];
						for (int k = 0; k < iColumnNumber; k++)
							result[j][k] = Data[i];
					}
				}
				else
				{
					object[][] _data = (object[][])Data[i];
					int rows = _data.Length;
					int columns = _data[0].Length;
					if (rows == 1 && columns == 1)
					{
						// A 1x1 array is broadcast the same way as a scalar.
						for (int j = 0; j < iRowNumber; j++)
						{
							result[j] = new object[iColumnNumber];
							for (int k = 0; k < iColumnNumber; k++)
								result[j][k] = _data[0][0];
						}
					}
					else if (rows == 1)
					{
						// A single row is repeated down every output row, and the columns beyond
						// its width become #N/A. For example, {a,b} expanded to 3x3 gives three
						// rows of {a,b,#N/A}.
						for (int j = 0; j < iRowNumber; j++)
						{
							result[j] = new object[iColumnNumber];
							for (int k = 0; k < columns; k++)
								result[j][k] = _data[0][k];
							for (int k = columns; k < iColumnNumber; k++)
								result[j][k] = ErrorValue.NotAvailable;
						}
					}
					else if (columns == 1)
					{
						// A single column is repeated across every output column. Rows past its
						// end become #N/A, and a null source row leaves that output row as all
						// nulls.
						for (int j = 0; j < iRowNumber; j++)
						{
							result[j] = new object[iColumnNumber];
							if (j >= rows)
							{
								for (int k = 0; k < iColumnNumber; k++)
									result[j][k] = ErrorValue.NotAvailable;
							}
							else if (_data[j] != null)
							{
								for (int k = 0; k < iColumnNumber; k++)
									result[j][k] = _data[j][0];
							}
						}
					}
					else if (rows == iRowNumber && columns == iColumnNumber)
					{
						// An entry already at the target shape is reused as is, not copied.
						result = _data;
					}
					else
					{
						// In the general case each row is copied and padded. The copy uses that
						// row's own length, but padding starts at the width of row 0.
						for (int j = 0; j < iRowNumber; j++)
						{
							result[j] = new object[iColumnNumber];
							if (j >= rows)
							{
								for (int k = 0; k < iColumnNumber; k++)
									result[j][k] = ErrorValue.NotAvailable;
								continue;
							}
							if (_data[j] != null)
							{
								for (int k = 0; k < _data[j].Length; k++)
									result[j][k] = _data[j][k];
							}
							for (int k = columns; k < iColumnNumber; k++)
								result[j][k] = ErrorValue.NotAvailable;
						}
					}
				}
				dat[i] = result;
			}
			return dat;
		}
		/// <summary>
		/// The element-wise Apply variant that passes isConvertDateTime through to
		/// ElementOperations.Apply and treats a missing row on either side as zeros.
		/// </summary>
		internal static object ApplyElementwise(FormulaContext Data, object Source, object Target, bool isConvertDateTime)
		{
			ArrayOperands.Normalize(ref Source, ref Target); 
			object[] _source = (object[])Source; 
			object[] _target = (object[])Target; 
			object[][] Results = new object[_source.Length][]; 
			int length = 0;
			int iColumn, iRow = 0; 
			System.Array arrayS, arrayT; 
			while (iRow < _source.Length) 
			{ 
				arrayS = (System.Array)_source[iRow]; 
				arrayT = (System.Array)_target[iRow]; 
				// The output width is fixed by the first source row, and every later row is read
				// to that width.
				if (iRow == 0)
					length = arrayS.Length; 
				Results[iRow] = new object[length]; 
				for (iColumn = 0; iColumn < length; ++iColumn) 
					Results[iRow][iColumn] = ElementOperations.Apply(Data,
						arrayS == null ? (object)0d : arrayS.GetValue(iColumn),
						arrayT == null ? (object)0d : arrayT.GetValue(iColumn),
						isConvertDateTime); 
				++iRow; 
			} 
			return Results;
		}
		/// <summary>
		/// Pairs cells through ElementOperations.Calculate. Each output row takes the width of its
		/// source row, and the target row is indexed to that same width.
		/// </summary>
		internal static object CalculateElementwise(FormulaContext Data, object Source, object Target)
		{
			ArrayOperands.Normalize(ref Source, ref Target);
			object[] _source = (object[])Source;
			object[] _target = (object[])Target;
			object[][] Results = new object[_source.Length][];
			for (int iRow = 0;
				iRow < _source.Length;
				++iRow)
			{
				System.Array arrayS = (System.Array)_source[iRow];
				System.Array arrayT = (System.Array)_target[iRow];
				Results[iRow] = new object[arrayS.Length];
				for (int iColumn = 0; iColumn < arrayS.Length; ++iColumn)
					Results[iRow][iColumn] = ElementOperations.Calculate(Data, arrayS.GetValue(iColumn), arrayT.GetValue(iColumn));
			}
			return Results;
		}
		/// <summary>
		/// Merges target cells into the normalized source rows in place and returns that same outer
		/// array, not a new one.
		/// </summary>
		internal static object MergeElementwise(FormulaContext Data, object Source, object Target)
		{
			ArrayOperands.Normalize(ref Source, ref Target);
			object[] _source = (object[])Source;
			object[] _target = (object[])Target;
			for (int iRow = 0; iRow < _source.Length; ++iRow)
			{
				// SetValue writes into the row array itself, so any other reference to this row
				// sees the merged values.
				System.Array arrayS = (System.Array)_source[iRow];
				System.Array arrayT = (System.Array)_target[iRow];
				for (int iColumn = 0; iColumn < arrayS.Length; ++iColumn)
					arrayS.SetValue(ElementOperations.Merge(Data, arrayS.GetValue(iColumn), arrayT.GetValue(iColumn)), iColumn);
				_source[iRow] = arrayS;
			}
			return _source;
		}
		/// <summary>
		/// The same walk as the overload above, but without date conversion and without null-row
		/// handling. Each row's width comes from its own source row.
		/// </summary>
		internal static object ApplyElementwise(FormulaContext Data, object Source, object Target)
		{
			object[][] Results;
			ArrayOperands.Normalize(ref Source, ref Target);
			object[] _source = (object[])Source;
			object[] _target = (object[])Target; 
			int iRow, iColumn;
			System.Array arrayS, arrayT; 
			iRow = 0;
			Results = new object[_source.Length][]; 
			while (iRow < _source.Length)
			{ 
				arrayS = (System.Array)_source[iRow];
				arrayT = (System.Array)_target[iRow];
				Results[iRow] = new object[arrayS.Length]; 
				for (iColumn = 0; iColumn < arrayS.Length; ++iColumn) 
					Results[iRow][iColumn] = ElementOperations.Apply(Data, arrayS.GetValue(iColumn), arrayT.GetValue(iColumn));
				++iRow; 
			} 
			return Results;
		}
		/// <summary>
		/// Joins source and target row by row as text, with the result shaped by the kind of each
		/// source row.
		/// </summary>
		internal static object ConcatenateArrays(System.Array Source, System.Array Target)
		{
			object[][] Results = new object[Source.Length][];
			for (int iRow = 0; iRow < Source.Length; iRow++)
			{
				object value = Source.GetValue(iRow);
				// A null source row yields a single cell holding the target row's text.
				if (value == null)
				{
					Results[iRow] = new object[] { Target.GetValue(iRow).ToString() };
				}
				else if (!(value is System.Array))
				{
					// A scalar source row is joined with the target value's text. A null target
					// leaves just the source text.
					object other = Target.GetValue(iRow);
					if (other != null)
						Results[iRow] = new object[] { value.ToString() + other.ToString() };
					else
						Results[iRow] = new object[] { value.ToString() };
				}
				else
				{
					System.Array arrayS = (System.Array)value;
					System.Array arrayT = (System.Array)Target.GetValue(iRow);
					// The result width comes from the target row, but the loop runs to the source
					// width. Null cells join as empty strings, so {"a",null} with {"x","y"} gives
					// {"ax","y"}.
					Results[iRow] = new object[arrayT.Length];
					for (int iColumn = 0; iColumn < arrayS.Length; iColumn++)
					{
						object left = arrayS.GetValue(iColumn);
						if (left == null)
							left = "";
						object right = arrayT.GetValue(iColumn);
						if (right == null)
							right = "";
						Results[iRow][iColumn] = left.ToString() + right.ToString();
					}
				}
			}
			return Results;
		}
		/// <summary>
		/// Appends the text of Value to every cell of the array.
		/// </summary>
		internal static object ConcatenateWithValue(System.Array Source, object Value)
		{
			object[][] Results = new object[Source.Length][];
			for (int iRow = 0; iRow < Source.Length; iRow++)
			{
				object value = Source.GetValue(iRow);
				// A null row becomes a single cell holding Value's text. Here Value is used
				// directly, not replaced with an empty string.
				if (value == null)
				{
					Results[iRow] = new object[] { Value.ToString() };
					continue;
				}
				// A non-null row that is not an array is skipped, so its result row stays null.
				if (!(value is System.Array))
					continue;
				System.Array arrayS = (System.Array)value;
				Results[iRow] = new object[arrayS.Length];
				for (int iColumn = 0; iColumn < arrayS.Length; iColumn++)
				{
					object left = arrayS.GetValue(iColumn);
					if (left == null)
						left = "";
					object right = Value;
					if (right == null)
						right = "";
					Results[iRow][iColumn] = left.ToString() + right.ToString();
				}
			}
			return Results;
		}
		/// <summary>
		/// Combines two operands of any mix of scalar and jagged array.
		/// </summary>
		internal static object CombineElementwise(FormulaContext Data, object Source, object Target)
		{
			if (!(Source is object[][]) && !(Target is object[][]))
				return ElementOperations.Combine(Data, Source, Target);
			// When both are arrays, the normalized source rows are overwritten with the combined
			// cells. Null source rows are skipped.
			if (Source is object[][] && Target is object[][])
			{
				object[][] _target = (object[][])Target;
				object[][] Results = ArrayOperands.Normalize((object[][])Source);
				for (int iRow = 0; iRow < Results.Length; iRow++)
				{
					object[] rowS = Results[iRow];
					if (rowS == null)
						continue;
					object[] rowT = _target[iRow];
					for (int iColumn = 0; iColumn < rowS.Length; iColumn++)
						rowS[iColumn] = ElementOperations.Combine(Data, rowS[iColumn], rowT[iColumn]);
				}
				return Results;
			}
			// With one array and one scalar, the swap makes Source the scalar. Combine then always
			// receives the scalar first and the cell second, whichever side the array was on.
			if (Source is object[][])
			{
				object temp = Source;
				Source = Target;
				Target = temp;
			}
			object[][] _data = (object[][])Target;
			// This branch writes into the caller's array in place and returns it. Null rows and
			// null cells are left untouched.
			for (int iRow = 0; iRow < _data.Length; iRow++)
			{
				object[] row = _data[iRow];
				if (row == null)
					continue;
				for (int iColumn = 0; iColumn < row.Length; iColumn++)
				{
					object value = row[iColumn];
					if (value != null)
						row[iColumn] = ElementOperations.Combine(Data, Source, value);
				}
			}
			return _data;
		}
		/// <summary>
		/// Applies the one-argument ElementOperations.Apply to every cell. The shape is decided by
		/// whether the first element is an array.
		/// </summary>
		internal static object ApplyToEach(FormulaContext Data, object Source)
		{
			System.Array array1 = (System.Array)Source;
			object[][] results = new object[array1.Length][];
			object first = array1.GetValue(0);
			if (!(first is System.Array))
			{
				// A flat array is treated as a single column: each element becomes a one-cell row.
				for (int iRow = 0; iRow < array1.Length; iRow++)
				{
					results[iRow] = new object[1];
					results[iRow][0] = ElementOperations.Apply(Data, array1.GetValue(iRow));
				}
				return results;
			}
			// Every output row takes the width of row 0.
			int iColumnNumber = ((System.Array)first).Length;
			for (int iRow = 0; iRow < array1.Length; iRow++)
			{
				results[iRow] = new object[iColumnNumber];
				object row = array1.GetValue(iRow);
				if (row != null)
				{
					System.Array array2 = (System.Array)row;
					for (int iColumn = 0; iColumn < iColumnNumber; iColumn++)
						results[iRow][iColumn] = ElementOperations.Apply(Data, array2.GetValue(iColumn));
				}
				else
				{
					// A null row becomes a row of true values.
					for (int iColumn = 0; iColumn < iColumnNumber; iColumn++)
						results[iRow][iColumn] = true;
				}
			}
			return results;
		}
		/// <summary>
		/// Marks each cell true if it is a double or a DateTime and false otherwise, including
		/// nulls. Null rows stay null.
		/// </summary>
		internal static object GetNumberFlags(object Data)
		{ 
			System.Array array1 = (System.Array)Data;
			object[][] dat = new object[array1.Length][]; 
			int iColumnNumber = 0;
			for (int i = 0; i < array1.Length; i++) 
			{ 
				if (array1.GetValue(i) == null)
					continue;
				System.Array array2 = (System.Array)array1.GetValue(i);
				// Every output row takes the width of row 0, so a longer later row overruns its
				// output row.
				if (i == 0)
					iColumnNumber = array2.Length;
				dat[i] = new object[iColumnNumber]; 
				int k = 0; 
				while (k < array2.Length)
				{ 
					object value = array2.GetValue(k);
					if (value == null)
					{
						dat[i][k] = false;
						k++;
						continue;
					}
					switch (System.Type.GetTypeCode(value.GetType())) 
					{ 
						case TypeCode.Double:
						case TypeCode.DateTime:
							dat[i][k] = true;
							break; 
						default: 
							dat[i][k] = false;
							break; 
					} 
					k++; 
				} 
			} 
			return dat;
		}
		/// <summary>
		/// Builds an array of absolute values. double[][] input takes a direct Math.Abs path, and
		/// any other shape goes cell by cell through ElementOperations.Apply with the engine's date
		/// system.
		/// </summary>
		internal static object GetAbsolute(FormulaContext Data, object Source)
		{
			object[][] Results = null;
			if (Source is double[][])
			{
				double[][] _data = (double[][])Source;
				// The output width comes from row 0, while each row is read to its own length.
				int iColumnNumber = _data[0].Length;
				Results = new object[_data.Length][];
				for (int iRow = 0; iRow < _data.Length; iRow++)
				{
					if (_data[iRow] == null)
						continue;
					Results[iRow] = new object[iColumnNumber];
					for (int iColumn = 0; iColumn < _data[iRow].Length; iColumn++)
						Results[iRow][iColumn] = System.Math.Abs(_data[iRow][iColumn]);
				}
				return Results;
			}
			System.Array array1 = (System.Array)Source;
			Results = new object[array1.Length][];
			for (int iRow = 0; iRow < array1.Length; iRow++)
			{
				object row = array1.GetValue(iRow);
				if (row == null)
					continue;
				System.Array array2 = (System.Array)row;
				Results[iRow] = new object[array2.Length];
				for (int iColumn = 0; iColumn < array2.Length; iColumn++)
				{
					object value = ElementOperations.Apply(array2.GetValue(iColumn), Data.Engine().DateSystem());
					// The first error cell found is returned alone, in place of the whole array.
					if (value is ErrorValue)
						return value;
					Results[iRow][iColumn] = value;
				}
			}
			return Results;
		}
		/// <summary>
		/// Compares only the row count and the width of row 0. For example, rows of widths {2,2,5}
		/// and {2,4,4} are reported as the same size.
		/// </summary>
		internal static bool HaveSameSize(System.Array Source, System.Array Target)
		{
			if (Source.Length != Target.Length)
				return false;
			System.Array arrayS = (System.Array)Source.GetValue(0);
			System.Array arrayT = (System.Array)Target.GetValue(0);
			return arrayS.Length == arrayT.Length;
		}
		/// <summary>
		/// Appends aligned numeric pairs from Source and Target to arrList1 and arrList2,
		/// converting DateTime values to serial numbers with the engine's date system.
		/// </summary>
		internal static object CollectNumericPairs(FormulaContext Data, System.Array Source, System.Array Target, ArrayList arrList1, ArrayList arrList2)
		{
			// Every row is read to the width of source row 0.
			int length = ((System.Array)(Source.GetValue(0))).Length, 
				iArray = 0;
			for (; iArray < Source.Length; ++iArray)
			{
				System.Array arraySource =
					(System.Array)(Source.GetValue(iArray));
				System.Array arrayTarget =
					(System.Array)(Target.GetValue(iArray));
				int index = 0;
				while (index < length)
				{
					object o1 = arraySource.GetValue(index);
					object o2 = arrayTarget.GetValue(index);
					// A pair with a null on either side is skipped, so both lists stay the same
					// length.
					if (o1 == null || o2 == null)
					{
						++index;
						continue;
					}
					// An error on either side ends the scan and returns that error, with the
					// source checked first. Pairs already appended remain in the lists.
					if (o1 is ErrorValue)
						return o1;
					if (o2 is ErrorValue)
						return o2;
					TypeCode code1;
					// A pair counts only if both values are double or DateTime. A string or
					// boolean on either side drops the whole pair.
					switch (System.Type.GetTypeCode(o1.GetType()))
					{
						case TypeCode.Double:
							code1 = System.Type.GetTypeCode(o2.GetType());
							switch (code1)
							{
								case TypeCode.Double:
									arrList1.Add(o1);
									arrList2.Add(o2);
									break;
								case TypeCode.DateTime:
									arrList1.Add(o1);
									arrList2.Add((object)DateConverter.ToNumber((DateTime)o2, Data.Engine().DateSystem()));
									break;
							}
							break;
						case TypeCode.DateTime:
							code1 = System.Type.GetTypeCode(o2.GetType());
							switch (code1)
							{
								case TypeCode.Double:
									arrList1.Add((object)DateConverter.ToNumber((DateTime)o1, Data.Engine().DateSystem()));
									arrList2.Add(o2);
									break;
								case TypeCode.DateTime:
									arrList1.Add((object)DateConverter.ToNumber((DateTime)o1, Data.Engine().DateSystem()));
									arrList2.Add((object)DateConverter.ToNumber((DateTime)o2, Data.Engine().DateSystem()));
									break;
							}
							break;
					}
					++index;
				}
			}
			// A null return means the scan finished without meeting an error.
			return null;
		}
		/// <summary>
		/// Counts cells that are null or empty strings. A null row counts as a full row of blanks,
		/// using the width of row 0.
		/// </summary>
		internal static int CountBlank(object Data) 
		{ 
			int iReturn = 0; 
			System.Array array1 = (System.Array)Data, array2 = (System.Array)array1.GetValue(0);
			int rows = array2.Length, 
				iRow, iColumn = 0; 
			object value; 
			// Despite its name, iColumn walks the outer rows. For example, {{"",1},null} gives 1 +
			// 2 = 3.
			for (; iColumn < array1.Length; iColumn++) 
			{ 
				array2 = (System.Array)array1.GetValue(iColumn);
				if (array2 == null)
				{
					iReturn += rows;
					continue;
				}
				for (iRow = 0; iRow < array2.Length; iRow++) 
				{ 
					value = array2.GetValue(iRow);
					if (value == null || (value is string && ((string)value).Length == 0))
						++iReturn; 
				}
			} 
			return iReturn; 
		} 
		/// <summary>
		/// Counts only boxed doubles, either inside row arrays or directly at the top level.
		/// DateTime, string and boolean values are not counted.
		/// </summary>
		internal static int CountNumbers(Object Data) 
		{ 
			int iReturn = 0; 
			System.Array array1 = (System.Array)Data; 
			System.Array arrayTemp; 
			object value;
			int iArray = 0; 
			while (iArray < array1.Length) 
			{ 
				value = array1.GetValue(iArray);
				if (value is System.Array)
				{
					arrayTemp = (System.Array)value;
					for (int iRow = 0; iRow < arrayTemp.Length; iRow++)
					{
						if (arrayTemp.GetValue(iRow) is double)
							++iReturn;
					}
				}
				else if (value is double)
				{
					++iReturn; 
				}
				++iArray; 
			}
			return iReturn; 
		} 
		/// <summary>
		/// Maps every cell through ValueConverter.ConvertValue with the given flag, keeping the
		/// input's shape. Null rows stay null.
		/// </summary>
		internal static object ConvertValues(object Data, bool flag)
		{
			object[][] results = null;
			if (Data is double[][])
			{
				double[][] _data = (double[][])Data;
				results = new object[_data.Length][];
				for (int iRow = 0; iRow < _data.Length; iRow++)
				{
					if (_data[iRow] == null)
						continue;
					results[iRow] = new object[_data[iRow].Length];
					for (int iColumn = 0; iColumn < _data[iRow].Length; iColumn++)
						results[iRow][iColumn] = ValueConverter.ConvertValue((object)_data[iRow][iColumn], flag);
				}
				return results;
			}
			// Any input that is neither double[][] nor object[][] yields the invalid-value error
			// instead of an array.
			if (!(Data is object[][]))
				return ErrorValue.InvalidValue;
			object[][] _values = (object[][])Data;
			results = new object[_values.Length][];
			for (int iRow = 0; iRow < _values.Length; iRow++)
			{
				if (_values[iRow] == null)
					continue;
				results[iRow] = new object[_values[iRow].Length];
				for (int iColumn = 0; iColumn < _values[iRow].Length; iColumn++)
					results[iRow][iColumn] = ValueConverter.ConvertValue(_values[iRow][iColumn], flag);
			}
			return results;
		}
		/// <summary>
		/// Counts non-null cells of any type inside row arrays, but counts a top-level element only
		/// if it is a double. Non-array input gives 0.
		/// </summary>
		internal static int CountValues(object Data)
		{
			int iReturn = 0;
			if (!(Data is System.Array))
				return iReturn;
			System.Array array1 = (System.Array)Data;
			for (int i = 0; i < array1.Length; i++)
			{
				object value = array1.GetValue(i);
				if (value is System.Array)
				{
					System.Array array2 = (System.Array)value;
					for (int j = 0; j < array2.Length; j++)
					{
						if (array2.GetValue(j) != null)
							iReturn++;
					}
				}
				else if (value is double)
				{
					iReturn++;
				}
			}
			return iReturn;
		}
		/// <summary>
		/// Pairs every cell with one Value using the operation picked by mode. Mode -1 is Merge, 0
		/// is Combine and 1 is Apply, each called with the cell first. Any other mode leaves the
		/// output cells null.
		/// </summary>
		internal static object ApplyByMode(object[][] Data, object Value, FormulaContext context, int mode)
		{
			object[][] _datareturn = new object[Data.Length][];
			// Every row is read to the width of row 0.
			int iColumnNumber = Data[0].Length;
			int i = 0;
			while (i < Data.Length)
			{
				_datareturn[i] = new object[iColumnNumber];
				for (int j = 0; j < iColumnNumber; j++)
				{
					switch (mode)
					{
						case -1:
							_datareturn[i][j] = ElementOperations.Merge(Data[i][j], Value, context);
							break;
						case 0:
							_datareturn[i][j] = ElementOperations.Combine(Data[i][j], Value, context);
							break;
						case 1:
							_datareturn[i][j] = ElementOperations.Apply(Data[i][j], Value, context);
							break;
					}
				}
				i++;
			}
			return _datareturn;
		}
	}
}
