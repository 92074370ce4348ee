/*
 * Evaluates individual spreadsheet functions for one cell by calling Evaluate on each argument
 * node from node.method_8() and converting the results through ValueConverter, DateConverter and
 * NumberConverter with settings from Context.Options(). A wrong argument count throws a
 * FormulaException that names the sheet (method_19) and the cell address. Problems with values are
 * handed back as FormulaError objects instead, so callers get either a value or an error object.
 * Several methods convert arguments in order and return the first conversion result that isn't a
 * double, so the earliest failing argument decides the error. Range arguments arrive as arrays of
 * row arrays and are walked row by row, with their size taken from the first row. ToDateValue and
 * ToNumberValue are shared by the EDATE, WORKDAY and NETWORKDAYS paths.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Data;
using System.Text.RegularExpressions;

namespace MellaRio.Core.Spreadsheet
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Evaluates each child of node and appends one entry per child to values, formulas and
		/// references, so the three lists stay index-aligned. If node has no children (method_8()
		/// is null), nothing is added.
		/// </summary>
		private void CollectChildResults(FormulaNode node, Cell cell, ArrayList values, ArrayList formulas, ReferenceTracker references)
		{
			if (node.method_8() != null)
			{
				for (int i = 0; i < node.method_8().Count; i++)
				{
					FormulaNode expression = (FormulaNode)node.method_8()[i];
					object value = this.Evaluate(expression, cell);
					if (value != null)
					{
						// A top-level FormulaError is replaced by its ErrorCodeConverter.smethod_5
						// form, and that converted value is what gets stored.
						if (value is FormulaError)
						{
							value = ErrorCodeConverter.smethod_5((FormulaError)value);
						}
						else if (value is System.Array) 
						{
							// Arrays are rewritten in place with SetValue, so the array returned
							// by Evaluate is itself changed. Errors are converted one nested level
							// deep, e.g. at arr0[1][2]; anything deeper is left unchanged.
							System.Array arr0 = (System.Array)value;
							for (int j = 0; j < arr0.Length; j++)
							{
								object obj0 = arr0.GetValue(j);
								if (obj0 != null)
								{
									if (obj0 is FormulaError)
									{
										arr0.SetValue(ErrorCodeConverter.smethod_5((FormulaError)obj0), j);
									}
									else if (obj0 is System.Array) 
									{
										System.Array arr1 = (System.Array)obj0;
										for (int k = 0; k < arr1.Length; k++)
										{
											object obj1 = arr1.GetValue(k);
											if (obj1 != null && obj1 is FormulaError)
											{
												arr1.SetValue(ErrorCodeConverter.smethod_5((FormulaError)obj1), k);
											}
										}
									}
								}
							}
						}
					}
					// A null result is still added, so index i in values matches child i.
					values.Add(value);
					StringBuilder stringBuilder0 = new StringBuilder();
					// Rebuilds the child's formula text relative to this cell's row and column and
					// stores it in the parallel formulas list.
					this.Context.Sheets().method_8().method_5(stringBuilder0, expression, cell.GetRow(), cell.GetColumn(), false);
					formulas.Add(stringBuilder0.ToString());
					// references gets exactly one entry per child: the single reference parsed
					// from method_10() when parsing yields exactly one, otherwise null (no text,
					// no reference, or several).
					if (expression.method_10() != null)
					{
						ReferenceTracker childReferences = new ReferenceTracker();
						// Parses the full text span, from 0 through Length - 1, into a fresh
						// tracker so that only this child's references are counted.
						CellUtil.smethod_17(expression.method_10(), 0, expression.method_10().Length - 1, cell.GetRow(), cell.GetColumn(), this.Context.Sheets(), cell.GetWorksheet(), childReferences, false, null, cell.GetWorksheet().method_8().method_19());
						if (childReferences.Count == 1)
						{
							references.method_0(childReferences.method_2(0));
						} else {
							references.method_0(null);
						}
					} else {
						references.method_0(null);
					}
				}
			}
		}
		/// <summary>
		/// Takes exactly two arguments, a value and a format text, and returns the formatted text,
		/// the value itself, or an error object.
		/// </summary>
		private object EvaluateText(FormulaNode node, Cell cell)
		{
			if (node.method_8() == null || node.method_8().Count != 2)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			FormulaNode expression0 = (FormulaNode)node.method_8()[0];
			object obj0 = this.Evaluate(expression0, cell);
			// An empty first argument is treated as the number 0.
			if (obj0 == null)
			{
				obj0 = 0.0;
			}
			else if (obj0 is FormulaError)
			{
				return obj0;
			}
			// Stays true while the value is numeric and becomes false once it is a DateTime; it
			// selects which formatter runs at the end.
			bool _dateTimeToDays = true;
			switch (Type.GetTypeCode(obj0.GetType()))
			{
			case TypeCode.DateTime:
				_dateTimeToDays = false;
				break;
			case TypeCode.Double:
				break;
			// Text is parsed only when StringHelper.smethod_24 or smethod_21 accepts it. If the
			// parse throws, or neither check passes, the original string is returned unformatted.
			case TypeCode.String:
				string strPos0 = (string)obj0;
				if (StringHelper.smethod_24(strPos0))
				{
					try
					{
						obj0 = double.Parse(strPos0);
					} catch {
						return obj0;
					}
				}
				else if (StringHelper.smethod_21(strPos0))
				{
					try
					{
						obj0 = DateTime.Parse(strPos0);
						_dateTimeToDays = false;
					} catch {
						return obj0;
					}
				}
				else
				{
					return obj0;
				}
				break;
			// Booleans and all other types return early, before the format argument is evaluated.
			case TypeCode.Boolean:
				if (!((bool)obj0)) {
					return "FALSE";
				}
				return "TRUE";
			default:
				return obj0.ToString();
			}
			expression0 = (FormulaNode)node.method_8()[1];
			object obj1 = this.Evaluate(expression0, cell);
			// An empty format gives an empty string, and a boolean format gives
			// FormulaError.const_8.
			if (obj1 == null)
			{
				return "";
			}
			if (obj1 is FormulaError)
			{
				return obj1;
			}
			string text0 = null;
			switch (Type.GetTypeCode(obj1.GetType()))
			{
			case TypeCode.String:
				text0 = (string)obj1;
				break;
			case TypeCode.Double:
				text0 = obj1.ToString();
				break;
			case TypeCode.Boolean:
				return FormulaError.const_8;
			// For any type other than string, double or bool, the format's own ToString is
			// returned, not the value.
			default:
				return obj1.ToString();
			}
			// When the format matches FormatService.string_1, a numeric value is first turned into
			// a date. The exact "[h]" form instead returns whole hours: 1.75 * 24 = 42, and 1.99 *
			// 24 = 47.76 is truncated to 47.
			if (Regex.IsMatch(text0, FormatService.string_1, RegexOptions.IgnoreCase))
			{
				if (_dateTimeToDays)
				{
					if (text0 == "[h]" || text0 == "[H]")
					{
						return (double)((int)((double)obj0 * 24.0));
					}
					// A negative serial is not converted and gives FormulaError.const_8.
					if ((double)obj0 < 0.0)
					{
						return FormulaError.const_8;
					}
					obj0 = DateConverter.smethod_14((double)obj0, this.Context.Options().method_1());
					_dateTimeToDays = false;
				}
			}
			// Numbers are formatted by smethod_12. Dates have their format reduced to element 0 of
			// the smethod_6 result and are then formatted by smethod_10.
			if (_dateTimeToDays)
			{
				double actValue = (double)obj0;
				return FormatService.smethod_12(text0, actValue, this.Context.Options().method_1(), false);
			}
			DateTime dateTime0 = (DateTime)obj0;
			text0 = (string)FormatService.smethod_6(text0, this.Context.Options().method_48(), false)[0];
			return FormatService.smethod_10(text0, dateTime0, this.Context.Options().method_48(), this.Context.Options().method_1());
		}
		/// <summary>
		/// Reads two ranges and an optional third argument, flattens both ranges into double
		/// arrays, and passes them to CorrelationCalculator.method_3.
		/// </summary>
		private object EvaluateCorrelation3(FormulaNode node, Cell cell)
		{
			object obj0 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
			object obj1 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
			// Defaults to 0.1. The third argument replaces it only when it evaluates to a double;
			// otherwise the default stays.
			double num0 = 0.1;
			if (node.method_8().Count == 3)
			{
				object obj2 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
				if (obj2 != null && Type.GetTypeCode(obj2.GetType()) == TypeCode.Double)
				{
					num0 = (double)obj2;
				}
			}
			if (obj0 != null && obj1 != null)
			{
				if (obj0 is System.Array)
				{
					if (obj1 is System.Array)
					{
						// Dimensions come from the first range: the row count from the outer array
						// and the column count from its first row. A 2-by-3 range therefore gives
						// a 6-element buffer.
						System.Array r0 = (System.Array)obj0;
						int rowCount = r0.Length;
						System.Array r1 = (System.Array)r0.GetValue(0);
						int columnCount = r1.Length;
						double[] rtn0 = new double[rowCount * columnCount];
						for (int i = 0; i < rowCount; i++)
						{
							r1 = (System.Array)r0.GetValue(i);
							for (int j = 0; j < columnCount; j++)
							{
								// Cells are stored row-major at i * columnCount + j, so row 1,
								// column 2 of a 3-column range lands at index 5. Null cells leave
								// 0.0, dates become serials, and any other type returns
								// FormulaError.const_8.
								object object0 = r1.GetValue(j);
								if (object0 != null)
								{
									switch (Type.GetTypeCode(object0.GetType()))
									{
									case TypeCode.DateTime:
										rtn0[i * columnCount + j] = DateConverter.smethod_15((DateTime)object0, this.Context.Options().method_1());
										break;
									case TypeCode.Double:
										rtn0[i * columnCount + j] = (double)object0;
										break;
									default:
										return FormulaError.const_8;
									}
								}
							}
						}
						// The second range must match the first in row count and in first-row
						// length, otherwise FormulaError.const_5 is returned.
						System.Array obj3 = (System.Array)obj1;
						if (obj3.Length != rowCount) {
							return FormulaError.const_5;
						}
						System.Array obj4 = (System.Array)obj3.GetValue(0);
						if (obj4.Length != columnCount) {
							return FormulaError.const_5;
						}
						double[] rtn1 = new double[rtn0.Length];
						for (int i = 0; i < rowCount; i++) {
							obj4 = (System.Array)obj3.GetValue(i);
							for (int j = 0; j < columnCount; j++) {
								object object0 = obj4.GetValue(j);
								if (object0 != null) {
									switch (Type.GetTypeCode(object0.GetType())) {
									case TypeCode.DateTime:
										rtn1[i * columnCount + j] = DateConverter.smethod_15((DateTime)object0, this.Context.Options().method_1());
										break;
									case TypeCode.Double:
										rtn1[i * columnCount + j] = (double)object0;
										break;
									default:
										return FormulaError.const_8;
									}
								}
							}
						}
						CorrelationCalculator obj5 = new CorrelationCalculator();
						return obj5.method_3(rtn0, rtn1, num0);
					} else if (obj1 is FormulaError) {
						return obj1;
					}
					return FormulaError.const_5;
				} else if (obj0 is FormulaError) {
					return obj0;
				} else if (obj1 is System.Array) {
					return FormulaError.const_5;
				}
				return FormulaError.const_2;
			}
			return FormulaError.const_2;
		}
		/// <summary>
		/// Evaluates a rate and two value sets, builds two lists of doubles, and passes them with
		/// the rate to Distributions.smethod_13. If the rate doesn't convert to a double, its
		/// conversion result is returned.
		/// </summary>
		private object EvaluateNetPresentValue2(FormulaNode node, Cell cell)
		{
			object obj0 = ValueConverter.smethod_31(this.Evaluate((FormulaNode)node.method_8()[0], cell), this.Context.Options().method_1());
			if (obj0 is double)
			{
				double num0 = (double)obj0;
				object obj1 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
				object obj2 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
				ArrayList arrayList0 = new ArrayList();
				ArrayList arrayList1 = new ArrayList();
				// The second argument must be an array; anything else gives FormulaError.const_5.
				if (obj1 is System.Array)
				{
					System.Array r0 = (System.Array)obj1;
					if (obj2 is System.Array)
					{
						System.Array r1 = (System.Array)obj2;
						// With two arrays, the row counts must match (otherwise const_5) and the
						// first-row lengths must match (otherwise const_8). A null cell in either
						// array gives const_8, and a conversion result that isn't a double is
						// returned as is.
						if (r0.Length != r1.Length)
						{
							return FormulaError.const_5;
						}
						System.Array r2 = (System.Array)r0.GetValue(0);
						System.Array r3 = (System.Array)r1.GetValue(0);
						if (r2.Length != r3.Length)
						{
							return FormulaError.const_8;
						}
						for (int i = 0; i < r0.Length; i++)
						{
							r2 = (System.Array)r0.GetValue(i);
							r3 = (System.Array)r1.GetValue(i);
							for (int j = 0; j < r2.Length; j++)
							{
								object object0 = r2.GetValue(j);
								if (object0 == null)
								{
									return FormulaError.const_8;
								}
								object0 = ValueConverter.smethod_31(object0, this.Context.Options().method_1());
								if (!(object0 is double)) {
									return object0;
								}
								arrayList0.Add(object0);
								object object1 = r3.GetValue(j);
								if (object1 == null)
								{
									return FormulaError.const_8;
								}
								object1 = ValueConverter.smethod_31(object1, this.Context.Options().method_1());
								if (!(object1 is double)) {
									return object1;
								}
								// Values from the third argument are floored before they are
								// stored, e.g. 3.7 becomes 3. Values from the second argument are
								// kept as converted.
								arrayList1.Add(Math.Floor((double)object1));
							}
						}
					} else {
						// For a scalar third argument, the value is added without flooring, and
						// the second argument must be one row or const_5 results. That row's value
						// is added only when the row has exactly one cell, so a wider row leaves
						// arrayList0 empty.
						object object2 = ValueConverter.smethod_31(obj2, this.Context.Options().method_1());
						if (!(object2 is double)) {
							return object2;
						}
						arrayList1.Add(object2);
						if (r0.Length == 1)
						{
							System.Array r4 = (System.Array)r0.GetValue(0);
							if (r4.Length == 1)
							{
								object object3 = ValueConverter.smethod_31(r4.GetValue(0), this.Context.Options().method_1());
								if (object3 is double) {
									arrayList0.Add(object3);
								} else {
									return object3;
								}
							}
						} else {
							return FormulaError.const_5;
						}
					}
					return Distributions.smethod_13(num0, arrayList0, arrayList1);
				}
				return FormulaError.const_5;
			}
			return obj0;
		}
		/// <summary>
		/// Returns the year fraction between two serial dates, with an optional basis as the third
		/// argument; two or three arguments are required. Both dates go through
		/// ValueConverter.smethod_30 and are floored to whole days. A conversion result that isn't
		/// a double is returned as is.
		/// </summary>
		private object EvaluateYearFrac(FormulaNode node, Cell cell)
		{
			if (node.method_8() != null && node.method_8().Count >= 2 && node.method_8().Count <= 3)
			{
				FormulaNode expression0 = (FormulaNode)node.method_8()[0];
				object object0 = ValueConverter.smethod_30(this.Evaluate(expression0, cell), this.Context.Options().method_1(), this.Context.Options().method_48());
				double num0 = 0.0;
				if (object0 is double)
				{
					num0 = Math.Floor((double)object0);
					expression0 = (FormulaNode)node.method_8()[1];
					object object1 = ValueConverter.smethod_30(this.Evaluate(expression0, cell), this.Context.Options().method_1(), this.Context.Options().method_48());
					double num1 = 0.0;
					if (object1 is double)
					{
						num1 = Math.Floor((double)object1);
						int trunc0 = 0;
						if (node.method_8().Count == 3)
						{
							expression0 = (FormulaNode)node.method_8()[2];
							object object2 = ValueConverter.smethod_31(this.Evaluate(expression0, cell), this.Context.Options().method_1());
							if (object2 is double)
							{
								// The basis is the int cast of NumberConverter.smethod_1's result.
								// Basis 0 falls through to the same path used when no basis is
								// given, and values outside 0 to 4 give FormulaError.const_5.
								trunc0 = (int)NumberConverter.smethod_1(object2);
								switch (trunc0)
								{
								case 0:
									break;
								case 1:
									// Each branch orders the dates so the earlier serial is passed
									// first, and equal dates give 0.0.
									if (num0 < num1)
									{
										// Basis 1 divides the day difference by what
										// DateBuilder.smethod_2 returns for that span.
										return (num1 - num0) / DateBuilder.smethod_2(num0, num1, this.Context.Options().method_1());
									} else if (num0 > num1) {
										return (num0 - num1) / DateBuilder.smethod_2(num1, num0, this.Context.Options().method_1());
									}
									return 0.0;
								case 2:
									// Bases 2 and 3 divide the plain day difference by a fixed
									// count. For example, 90 days under basis 2 give 90 / 360 =
									// 0.25.
									return Math.Abs(num0 - num1) / 360.0;
								case 3:
									return Math.Abs(num0 - num1) / 365.0;
								case 4:
									if (num0 < num1)
									{
										// Basis 4 calls DateBuilder.smethod_1 with true, while the
										// default path passes false; both divide the result by
										// 360.
										return DateBuilder.smethod_1(num0, num1, true, this.Context.Options().method_1()) / 360.0;
									} else if (num0 > num1) {
										return DateBuilder.smethod_1(num1, num0, true, this.Context.Options().method_1()) / 360.0;
									}
									return 0.0;
								default:
									return FormulaError.const_5;
								}
							} else {
								return object2;
							}
						}
						if (num0 < num1)
						{
							return DateBuilder.smethod_1(num0, num1, false, this.Context.Options().method_1()) / 360.0;
						} else if (num0 > num1) {
							return DateBuilder.smethod_1(num1, num0, false, this.Context.Options().method_1()) / 360.0;
						}
						return 0.0;
					} else {
						return object1;
					}
				}
				return object0;
			}
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
		}
		/// <summary>
		/// Returns a weekday number for a date or for each cell of a range, from one or two
		/// arguments. The second argument defaults to 1 and is evaluated before the date, so an
		/// error in it is returned first.
		/// </summary>
		private object EvaluateWeekday(FormulaNode node, Cell cell)
		{
			if (node.method_8() != null && node.method_8().Count >= 1 && node.method_8().Count <= 2)
			{
				int int0 = 1;
				if (node.method_8().Count > 1)
				{
					object object0 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
					object0 = ValueConverter.smethod_12(this.Context, object0, true);
					if (object0 is FormulaError) {
						return object0;
					}
					int0 = (int)NumberConverter.smethod_1(object0);
				}
				object object1 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
				if (object1 != null && object1 is System.Array)
				{
					System.Array r0 = (System.Array)object1;
					// Builds a jagged result sized by the outer length and the first row's length,
					// and a null row stays filled with nulls. A single failing cell returns its
					// error instead of the partial array.
					object[][] arr0 = new object[r0.Length][];
					System.Array r1 = (System.Array)r0.GetValue(0);
					int int1 = r1.Length;
					for (int i = 0; i < r0.Length; i++)
					{
						arr0[i] = new object[int1];
						r1 = (System.Array)r0.GetValue(i);
						if (r1 != null)
						{
							for (int j = 0; j < r1.Length; j++)
							{
								object1 = r1.GetValue(j);
								object1 = ValueConverter.smethod_12(this.Context, object1, true);
								if (object1 is FormulaError) {
									return object1;
								}
								// Range cells are converted straight to dates, without the
								// below-60 adjustment that the single-value path applies.
								DateTime dt0 = DateConverter.smethod_14((double)object1, this.Context.Options().method_1());
								arr0[i][j] = DateFunctions.Weekday(int0, dt0);
							}
						}
					}
					return arr0;
				}
				object1 = ValueConverter.smethod_12(this.Context, object1, true);
				if (object1 is FormulaError) {
					return object1;
				}
				double num0 = (double)object1;
				// For a single value, serials below 60 are reduced by one before conversion, so 10
				// is read as 9.
				if (num0 < 60.0)
				{
					num0--;
				}
				DateTime dt1 = DateConverter.smethod_14(num0, this.Context.Options().method_1());
				return DateFunctions.Weekday(int0, dt1);
			}
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
		}
		/// <summary>
		/// Evaluates node into a DateTime or returns the error object. Empty input becomes the date
		/// for serial 0.
		/// </summary>
		private object ToDateValue(FormulaNode node, Cell cell)
		{
			object object0 = this.Evaluate(node, cell);
			if (object0 == null)
			{
				return DateConverter.smethod_14(0.0, this.Context.Options().method_1());
			} else if (object0 is FormulaError) {
				return object0;
			}
			// Passes false to smethod_12, where the WEEKDAY and WEEKNUM paths pass true.
			object0 = ValueConverter.smethod_12(this.Context, object0, false);
			if (object0 is FormulaError) {
				return object0;
			}
			double num0 = (double)object0;
			return DateConverter.smethod_14(num0, this.Context.Options().method_1());
		}
		/// <summary>
		/// Evaluates node into a number, with empty input read as 0.0 and errors passed through.
		/// The smethod_12 result is returned unchecked, so callers still test it for FormulaError.
		/// </summary>
		private object ToNumberValue(FormulaNode node, Cell cell)
		{
			object obj0 = this.Evaluate(node, cell);
			if (obj0 == null)
			{
				return 0.0;
			}
			else if (obj0 is FormulaError)
			{
				return obj0;
			}
			return ValueConverter.smethod_12(this.Context, obj0, false);
		}
		/// <summary>
		/// Serves the two functions selected by functionName and returns null for any other name.
		/// In both cases the first argument is read as a date.
		/// </summary>
		private object EvaluateEdateOrWorkday(FormulaNode node, Cell cell, string functionName)
		{
			object object0 = this.ToDateValue((FormulaNode)node.method_8()[0], cell);
			if (object0 is FormulaError) {
				return object0;
			}
			DateTime dt0 = (DateTime)object0;
			object object1 = null;
			if (functionName == "EDATE")
			{
				int int0 = 0;
				object1 = this.ToNumberValue((FormulaNode)node.method_8()[1], cell);
				if (object1 is FormulaError) {
					return object1;
				}
				int0 = (int)NumberConverter.smethod_1(object1);
				// DateTime.AddMonths clamps to the last day of the target month, so January 31
				// plus one month gives the end of February. The result is a DateTime, not a
				// serial.
				return dt0.AddMonths(int0);
			}
			if (functionName == "WORKDAY")
			{
				double num0 = 0.0;
				object1 = this.ToNumberValue((FormulaNode)node.method_8()[1], cell);
				if (object1 is FormulaError) {
					return object1;
				}
				// The day offset stays a double. An optional third argument becomes a holiday
				// array through ValueConverter.smethod_19, and its error is returned if it has
				// one.
				num0 = NumberConverter.smethod_1(object1);
				DateTime[] dtHolidays0 = null;
				if (node.method_8().Count >= 3)
				{
					object1 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
					object1 = ValueConverter.smethod_19(object1, cell, this.Context.Options().method_1());
					if (object1 is FormulaError) {
						return object1;
					}
					dtHolidays0 = (DateTime[])object1;
				}
				return DateFunctions.WorkdayOffset(dt0, num0, dtHolidays0);
			}
			return null;
		}
		/// <summary>
		/// Both dates are converted before the name check, so an error in either is returned even
		/// when method_4() isn't NETWORKDAYS; otherwise that case returns null.
		/// </summary>
		private object EvaluateNetworkDays(FormulaNode node, Cell cell)
		{
			object object0 = this.ToDateValue((FormulaNode)node.method_8()[0], cell);
			if (object0 is FormulaError) {
				return object0;
			}
			object object1 = this.ToDateValue((FormulaNode)node.method_8()[1], cell);
			if (object1 is FormulaError) {
				return object1;
			}
			DateTime dt0 = (DateTime)object0;
			DateTime dt1 = (DateTime)object1;
			object obj0 = null;
			if (node.method_4() == "NETWORKDAYS")
			{
				DateTime[] arg0 = null;
				if (node.method_8().Count >= 3)
				{
					obj0 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
					obj0 = ValueConverter.smethod_19(obj0, cell, this.Context.Options().method_1());
					if (obj0 is FormulaError) {
						return obj0;
					}
					arg0 = (DateTime[])obj0;
				}
				return DateFunctions.NetworkDays(dt0, dt1, arg0, this.Context.Options().method_1());
			}
			return null;
		}
		/// <summary>
		/// Returns a week number for one date, with an optional second argument that defaults to 1.
		/// Unlike WEEKDAY, the date is converted first, so an error in the date is returned first.
		/// </summary>
		private object EvaluateWeekNum(FormulaNode node, Cell cell)
		{
			if (node.method_8() != null && node.method_8().Count >= 1 && node.method_8().Count <= 2)
			{
				object object0 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
				object0 = ValueConverter.smethod_12(this.Context, object0, true);
				if (object0 is FormulaError) {
					return object0;
				}
				DateTime dt = DateConverter.smethod_14((double)object0, this.Context.Options().method_1());
				int int0 = 1;
				if (node.method_8().Count > 1)
				{
					object0 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
					object0 = ValueConverter.smethod_12(this.Context, object0, true);
					if (object0 is FormulaError) {
						return object0;
					}
					int0 = (int)NumberConverter.smethod_1(object0);
				}
				return DateFunctions.WeekNumber(dt, int0);
			} else {
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
		}
		/// <summary>
		/// Extracts the date component chosen by datePart from exactly one argument, either a
		/// single value or every cell of a range.
		/// </summary>
		private object EvaluateDatePart(FormulaNode node, Cell cell, int datePart)
		{
			if (node.method_8() == null || node.method_8().Count != 1)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			FormulaNode expression0 = (FormulaNode)node.method_8()[0];
			object obj0 = this.Evaluate(expression0, cell);
			// Null and scalar values go straight to ExtractDatePart, which receives the whole
			// Options object.
			if (obj0 == null || !(obj0 is System.Array)) {
				return DateFunctions.ExtractDatePart(datePart, obj0, this.Context.Options());
			}
			System.Array r0 = (System.Array)obj0;
			object obj1 = r0.GetValue(0);
			object[][] arr0 = new object[r0.Length][];
			// The column count is the first element's length if it is an array, otherwise 1, so a
			// column of three scalars gives a 3-by-1 result.
			int int0 = 1;
			if (obj1 is System.Array)
			{
				int0 = ((System.Array)obj1).Length;
			}
			for (int i = 0; i < r0.Length; i++)
			{
				arr0[i] = new object[int0];
				obj1 = r0.GetValue(i);
				// A null row stays filled with nulls, and a scalar row fills only column 0.
				if (obj1 != null)
				{
					if (obj1 is System.Array)
					{
						System.Array r1 = (System.Array)obj1;
						for (int j = 0; j < r1.Length; j++)
						{
							arr0[i][j] = DateFunctions.ExtractDatePart(datePart, r1.GetValue(j), this.Context.Options());
						}
					} else {
						arr0[i][0] = DateFunctions.ExtractDatePart(datePart, obj1, this.Context.Options());
					}
				}
			}
			return arr0;
		}
		/// <summary>
		/// Rounds a number and returns it as formatted text, from one to three arguments. The digit
		/// count defaults to 2 when it is missing or empty, and otherwise is the int cast of
		/// NumberConverter.smethod_1's result.
		/// </summary>
		private object EvaluateRound(FormulaNode node, Cell cell)
		{
			if (node.method_8() != null && node.method_8().Count >= 1 && node.method_8().Count <= 3)
			{
				FormulaNode expression0 = (FormulaNode)node.method_8()[0];
				object obj0 = this.Evaluate(expression0, cell);
				obj0 = ValueConverter.smethod_31(obj0, this.Context.Options().method_1());
				if (obj0 is FormulaError) {
					return obj0;
				}
				object obj1 = null;
				if (node.method_8().Count > 1)
				{
					expression0 = (FormulaNode)node.method_8()[1];
					obj1 = this.Evaluate(expression0, cell);
					if (obj1 != null)
					{
						obj1 = ValueConverter.smethod_31(obj1, this.Context.Options().method_1());
						if (obj1 is FormulaError) {
							return obj1;
						}
					} else {
						obj1 = 2.0;
					}
				} else {
					obj1 = 2.0;
				}
				int int0 = (int)NumberConverter.smethod_1(obj1);
				// A negative digit count rounds left of the decimal point. With -1, num0 is 0.1,
				// so 1234 gives 123.4 + 0.5 = 123.9, which truncates to 123 and becomes 1230.
				double num0 = Math.Pow(10.0, (double)int0);
				double num1 = (double)obj0;
				double num2;
				// Rounds half away from zero by adding or subtracting 0.5 and truncating toward
				// zero. For 2.345 with 2 decimals: 234.5 + 0.5 = 235, giving 2.35. Truncation is
				// done in double precision, so large scaled values are kept.
				if (num1 > 0.0) {
					num2 = Math.Truncate(num1 * num0 + 0.5) / num0;
				} else {
					num2 = Math.Truncate(num1 * num0 - 0.5) / num0;
				}
				bool _setThousands = false;
				if (node.method_8().Count == 3)
				{
					expression0 = (FormulaNode)node.method_8()[2];
					obj1 = this.Evaluate(expression0, cell);
					// An empty third argument makes the whole call return null, and a non-boolean
					// value leaves the flag false.
					if (obj1 == null)
					{
						return null;
					}
					if (obj1 is bool)
					{
						_setThousands = (bool)obj1;
					}
				}
				// When true, the pattern is "#0" without a group separator; otherwise it is
				// "#,##0". A positive digit count appends a point and one 0 per digit, e.g. 2
				// gives "#,##0.00". Output follows the current culture.
				if (_setThousands)
				{
					StringBuilder stringBuilder0 = new StringBuilder("#0");
					if (int0 > 0)
					{
						stringBuilder0.Append(".");
						for (int i = 0; i < int0; i++)
						{
							stringBuilder0.Append("0");
						}
					}
					return num2.ToString(stringBuilder0.ToString());
				}
				StringBuilder stringBuilder1 = new StringBuilder("#,##0");
				if (int0 > 0)
				{
					stringBuilder1.Append(".");
					for (int i = 0; i < int0; i++)
					{
						stringBuilder1.Append("0");
					}
				}
				return num2.ToString(stringBuilder1.ToString());
			}
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
		}
		/// <summary>
		/// Takes exactly two arguments, a number and a multiple. An empty or zero number is
		/// returned before the multiple is evaluated.
		/// </summary>
		private object EvaluateMRound(FormulaNode node, Cell cell)
		{
			if (node.method_8().Count != 2)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			FormulaNode expression0 = (FormulaNode)node.method_8()[0];
			object obj0 = this.Evaluate(expression0, cell);
			if (obj0 == null)
			{
				return 0.0;
			}
			obj0 = ValueConverter.smethod_31(obj0, this.Context.Options().method_1());
			if (obj0 is FormulaError) {
				return obj0;
			}
			if ((double)obj0 == 0.0) {
				return obj0;
			}
			expression0 = (FormulaNode)node.method_8()[1];
			object obj1 = this.Evaluate(expression0, cell);
			// An empty or zero multiple gives FormulaError.const_0, and a number and multiple of
			// opposite signs give const_5.
			if (obj1 == null)
			{
				return FormulaError.const_0;
			}
			obj1 = ValueConverter.smethod_31(obj1, this.Context.Options().method_1());
			if (obj1 is FormulaError) {
				return obj1;
			}
			double num0 = (double)obj0;
			double num1 = (double)obj1;
			if (num1 == 0.0)
			{
				return FormulaError.const_0;
			}
			if (num0 * num1 < 0.0)
			{
				return FormulaError.const_5;
			}
			// The quotient is truncated toward zero before it is multiplied back. So 11 and 3 give
			// (int)3.67 = 3 and then 9, while 7.5 and 2.5 give 7.5.
			return (int)(num0 / num1) * num1;
		}
		/// <summary>
		/// Accepts two to five arguments and passes five doubles to
		/// FinanceFunctions.AnnuityPresentValue. The first three arguments are converted in order,
		/// and any result that isn't a double is returned instead.
		/// </summary>
		private object EvaluateDepreciationDdb(FormulaNode node, Cell cell)
		{
			int int0 = node.method_8().Count;
			if (node.method_8() != null && int0 >= 2 && int0 <= 5)
			{
				object object0 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
				object0 = ValueConverter.smethod_31(object0, this.Context.Options().method_1());
				if (object0 is double)
				{
					double par0 = (double)object0;
					object object1 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
					object1 = ValueConverter.smethod_31(object1, this.Context.Options().method_1());
					if (object1 is double)
					{
						double par1 = (double)object1;
						double par2 = 0.0;
						object object2 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
						object2 = ValueConverter.smethod_31(object2, this.Context.Options().method_1());
						if (object2 is double)
						{
							par2 = (double)object2;
							double par3 = 0.0;
							// The fourth value defaults to 0 when that argument is absent.
							if (int0 > 3)
							{
								object object3 = this.Evaluate((FormulaNode)node.method_8()[3], cell);
								object3 = ValueConverter.smethod_31(object3, this.Context.Options().method_1());
								if (object3 is double)
								{
									par3 = (double)object3;
								} else {
									return object3;
								}
							}
							double par4 = 0.0;
							if (int0 > 4)
							{
								object object4 = this.Evaluate((FormulaNode)node.method_8()[4], cell);
								object4 = ValueConverter.smethod_31(object4, this.Context.Options().method_1());
								if (object4 is double)
								{
									par4 = (double)object4;
									// A nonzero fifth argument becomes 1.0 (2 becomes 1.0), so the
									// callee sees only 0 or 1.
									if (par4 != 0.0) {
										par4 = 1.0;
									}
								} else {
									return object4;
								}
							}
							return FinanceFunctions.AnnuityPresentValue(par0, par1, par2, par3, par4);
						}
						return object2;
					}
					return object1;
				}
				return object0;
			}
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
		}
		/// <summary>
		/// Takes three or four arguments and converts each in order, returning the first result
		/// that isn't a double. Otherwise it passes three doubles and a flag to
		/// BinomialFunctions.smethod_5.
		/// </summary>
		private object EvaluateDepreciationLinear(FormulaNode node, Cell cell)
		{
			int int0 = node.method_8().Count;
			if (node.method_8() != null && int0 >= 3 && int0 <= 4)
			{
				object object0 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
				object0 = ValueConverter.smethod_31(object0, this.Context.Options().method_1());
				if (object0 is double)
				{
					double par0 = (double)object0;
					object object1 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
					object1 = ValueConverter.smethod_31(object1, this.Context.Options().method_1());
					if (object1 is double)
					{
						double par1 = (double)object1;
						double par2 = 0.0;
						object object2 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
						object2 = ValueConverter.smethod_31(object2, this.Context.Options().method_1());
						if (object2 is double)
						{
							par2 = (double)object2;
							bool par3 = false;
							if (int0 > 3)
							{
								object object3 = this.Evaluate((FormulaNode)node.method_8()[3], cell);
								object3 = ValueConverter.smethod_31(object3, this.Context.Options().method_1());
								if (object3 is double)
								{
									// A nonzero fourth argument sets the flag; when that argument
									// is absent, the flag stays false.
									par3 = ((double)object3 != 0.0);
								} else {
									return object3;
								}
							}
							return BinomialFunctions.smethod_5(par0, par1, par2, par3);
						}
						return object2;
					}
					return object1;
				}
				return object0;
			}
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
		}
		/// <summary>
		/// Requires exactly three arguments, converted in order. The first result that isn't a
		/// double is returned; otherwise all three go to BinomialFunctions.smethod_6.
		/// </summary>
		private object EvaluateDepreciationSumOfYears(FormulaNode node, Cell cell)
		{
			if (node.method_8() == null || node.method_8().Count != 3)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			object obj0 = this.Evaluate((FormulaNode)node.method_8()[0], cell);
			obj0 = ValueConverter.smethod_31(obj0, this.Context.Options().method_1());
			if (!(obj0 is double)) {
				return obj0;
			}
			double par0 = (double)obj0;
			object obj1 = this.Evaluate((FormulaNode)node.method_8()[1], cell);
			obj1 = ValueConverter.smethod_31(obj1, this.Context.Options().method_1());
			if (obj1 is double)
			{
				double par1 = (double)obj1;
				double par2 = 0.0;
				object obj2 = this.Evaluate((FormulaNode)node.method_8()[2], cell);
				obj2 = ValueConverter.smethod_31(obj2, this.Context.Options().method_1());
				if (obj2 is double)
				{
					par2 = (double)obj2;
					return BinomialFunctions.smethod_6(par0, par1, par2);
				}
				return obj2;
			}
			return obj1;
		}
		/// <summary>
		/// Requires exactly four arguments and converts each into arr0, stopping at the first
		/// result that isn't a double.
		/// </summary>
		private object EvaluateBondPrice2(FormulaNode node, Cell cell)
		{
			if (node.method_8() == null)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			int int0 = node.method_8().Count;
			if (int0 != 4)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			double[] arr0 = new double[int0];
			for (int i = 0; i < int0; i++)
			{
				object object0 = this.Evaluate((FormulaNode)node.method_8()[i], cell);
				object0 = ValueConverter.smethod_31(object0, this.Context.Options().method_1());
				if (object0 is double) {
					arr0[i] = (double)object0;
				} else {
					return object0;
				}
			}
			// The first two values are cast to int, which truncates toward zero (3.9 becomes 3),
			// and the fourth becomes true when it is nonzero.
			return BinomialFunctions.smethod_0((int)arr0[0], (int)arr0[1], arr0[2], arr0[3] != 0.0);
		}
		/// <summary>
		/// Requires exactly three arguments and converts them into arr0 with the same
		/// stop-at-first-non-double rule. The third becomes a true flag when nonzero before
		/// BinomialFunctions.smethod_1 is called.
		/// </summary>
		private object EvaluateBondDiscount(FormulaNode node, Cell cell)
		{
			if (node.method_8() == null)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			int int0 = node.method_8().Count;
			if (int0 != 3)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
			}
			double[] arr0 = new double[int0];
			for (int i = 0; i < int0; i++)
			{
				object object0 = this.Evaluate((FormulaNode)node.method_8()[i], cell);
				object0 = ValueConverter.smethod_31(object0, this.Context.Options().method_1());
				if (object0 is double) {
					arr0[i] = (double)object0;
				} else {
					return object0;
				}
			}
			return BinomialFunctions.smethod_1(arr0[0], arr0[1], arr0[2] != 0.0);
		}
	}
}
