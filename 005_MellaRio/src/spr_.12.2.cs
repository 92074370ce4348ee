/*
 * Four aggregate evaluators find the largest or smallest number among an expression node's 1 to 30
 * arguments. Each one evaluates every argument through ឫ with the same A_1 context and stops at
 * the first bfq result, returning it. Otherwise it keeps a running extreme that starts from the
 * first value it accepts. mrt and mru accept numbers, dates and some booleans from scalar
 * arguments, but only doubles from array items; mrv and mrw pass every value through bbj.ᜀ and
 * return the first bfq it produces. All four use mrd for the setting handed to the conversions,
 * and return 0.0 when nothing was accepted.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
	{
		/// <summary>
		/// Supplies, through ᜧ().mem(), the setting passed to bpr.ᜀ and bbj.ᜀ. It is dereferenced
		/// whenever a date or converted value is met.
		/// </summary>
		internal ash mrd;

		/// <summary>
		/// Returns the largest accepted argument value. The first accepted value replaces the seed,
		/// so inputs -5 and -2 give -2, not 0.
		/// </summary>
		private object mrt(wu A_0, abp A_1)
		{
			// Zero arguments, or more than 30, raise xm with code bsi.ᜅ, and its message is built
			// from pieces of A_1.
			if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("座瞤㷛搝毟䷣伥࿧≩ࣧ浫㣭", 15) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("座瞤㷛搝毟䷣伥࿧≩ࣧ浫㣭", 15) + A_1.ᝀ());
			}
			double num = 0.0;
			// flag stays true until a value is accepted. It lets the first value overwrite the 0.0
			// seed and triggers the 0.0 fallback at the end.
			bool flag = true;
			for (int num2 = 0; num2 < A_0.ᜃ().Count; num2++)
			{
				wu argument = (wu)A_0.ᜃ()[num2];
				object obj = ឫ(argument, A_1);
				if (obj == null)
				{
					continue;
				}
				// A bfq result ends the whole evaluation and is returned as is, even after earlier
				// arguments were accepted.
				if (obj is bfq)
				{
					return obj;
				}
				// Arrays are read as jagged: each element must itself be an Array row, and null
				// rows are skipped. Only double items count, so booleans, strings and nulls inside
				// are ignored.
				if (obj is Array)
				{
					Array rows = (Array)obj;
					for (int i = 0; i < rows.Length; i++)
					{
						Array row = (Array)rows.GetValue(i);
						if (row == null)
						{
							continue;
						}
						for (int j = 0; j < row.Length; j++)
						{
							object item = row.GetValue(j);
							if (item is double)
							{
								double value = (double)item;
								if (flag)
								{
									num = value;
									flag = false;
								}
								else if (value > num)
								{
									num = value;
								}
							}
						}
					}
					continue;
				}
				switch (Type.GetTypeCode(obj.GetType()))
				{
				case TypeCode.Boolean:
				{
					if (argument.ᜁ() == null)
					{
						break;
					}
					byte tokenType = argument.ᜁ()[0];
					// A boolean counts as 1 or 0 only when the argument's first token byte is
					// 9–14, 29, 33 or 34; otherwise it is ignored. Example: a current max of 0.5
					// plus TRUE gives 1.0, while a first-seen FALSE leaves the 0.0 seed as the
					// max.
					if ((tokenType >= 9 && tokenType <= 14) || tokenType == 29 || tokenType == 33 || tokenType == 34)
					{
						if ((bool)obj)
						{
							if (num < 1.0 || flag)
							{
								num = 1.0;
							}
						}
						else if (num < 0.0)
						{
							num = 0.0;
						}
						flag = false;
					}
					break;
				}
				case TypeCode.Double:
				{
					double value = (double)obj;
					if (flag)
					{
						num = value;
						flag = false;
					}
					else if (value > num)
					{
						num = value;
					}
					break;
				}
				case TypeCode.DateTime:
				{
					// Dates become a double through bpr.ᜀ with mrd's setting, then are compared
					// like numbers.
					double value = (double)bpr.ᜀ((DateTime)obj, mrd.ᜧ().mem());
					if (flag)
					{
						num = value;
						flag = false;
					}
					else if (value > num)
					{
						num = value;
					}
					break;
				}
				case TypeCode.String:
					// A string yields the error bfq.ᜈ only when its argument's first token byte is
					// 23; any other string is skipped.
					if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
					{
						return bfq.ᜈ;
					}
					break;
				}
			}
			// If nothing was accepted, for example only strings or empty arrays, the result is
			// 0.0.
			if (flag)
			{
				return 0.0;
			}
			return num;
		}

		/// <summary>
		/// Mirror of mrt that keeps the smallest value. The checks and skip rules are the same;
		/// only the comparisons are reversed.
		/// </summary>
		private object mru(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + A_1.ᝀ());
			}
			double num = 0.0;
			bool flag = true;
			for (int num2 = 0; num2 < A_0.ᜃ().Count; num2++)
			{
				wu argument = (wu)A_0.ᜃ()[num2];
				object obj = ឫ(argument, A_1);
				if (obj == null)
				{
					continue;
				}
				if (obj is bfq)
				{
					return obj;
				}
				if (obj is Array)
				{
					Array rows = (Array)obj;
					for (int i = 0; i < rows.Length; i++)
					{
						Array row = (Array)rows.GetValue(i);
						if (row == null)
						{
							continue;
						}
						for (int j = 0; j < row.Length; j++)
						{
							object item = row.GetValue(j);
							if (item is double)
							{
								double value = (double)item;
								if (flag)
								{
									num = value;
									flag = false;
								}
								else if (value < num)
								{
									num = value;
								}
							}
						}
					}
					continue;
				}
				switch (Type.GetTypeCode(obj.GetType()))
				{
				case TypeCode.Boolean:
				{
					if (argument.ᜁ() == null)
					{
						break;
					}
					byte tokenType = argument.ᜁ()[0];
					// Booleans are reversed too. TRUE lowers num to 1.0 only if num is above 1.0
					// or nothing has been accepted yet, and FALSE lowers it to 0.0. With a current
					// min of 3, TRUE makes it 1.
					if ((tokenType >= 9 && tokenType <= 14) || tokenType == 29 || tokenType == 33 || tokenType == 34)
					{
						if ((bool)obj)
						{
							if (num > 1.0 || flag)
							{
								num = 1.0;
							}
						}
						else if (num > 0.0)
						{
							num = 0.0;
						}
						flag = false;
					}
					break;
				}
				case TypeCode.Double:
				{
					double value = (double)obj;
					if (flag)
					{
						num = value;
						flag = false;
					}
					else if (value < num)
					{
						num = value;
					}
					break;
				}
				case TypeCode.DateTime:
				{
					double value = (double)bpr.ᜀ((DateTime)obj, mrd.ᜧ().mem());
					if (flag)
					{
						num = value;
						flag = false;
					}
					else if (value < num)
					{
						num = value;
					}
					break;
				}
				case TypeCode.String:
					if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
					{
						return bfq.ᜈ;
					}
					break;
				}
			}
			if (flag)
			{
				return 0.0;
			}
			return num;
		}

		/// <summary>
		/// Largest value, where every scalar and every array item goes through bbj.ᜀ with mrd's
		/// setting, so text and booleans inside arrays are not simply skipped.
		/// </summary>
		private object mrv(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + A_1.ᝀ());
			}
			double num = 0.0;
			bool flag = true;
			for (int num2 = 0; num2 < A_0.ᜃ().Count; num2++)
			{
				wu argument = (wu)A_0.ᜃ()[num2];
				object obj = ឫ(argument, A_1);
				if (obj == null)
				{
					continue;
				}
				if (obj is bfq)
				{
					return obj;
				}
				if (obj is Array)
				{
					Array rows = (Array)obj;
					for (int i = 0; i < rows.Length; i++)
					{
						Array row = (Array)rows.GetValue(i);
						if (row == null)
						{
							continue;
						}
						for (int j = 0; j < row.Length; j++)
						{
							// If bbj.ᜀ returns a bfq for an array item, that error is returned at
							// once. Any other result is cast straight to double.
							object item = bbj.ᜀ(row.GetValue(j), mrd.ᜧ().mem());
							if (item is bfq)
							{
								return item;
							}
							double value = (double)item;
							if (flag)
							{
								num = value;
								flag = false;
							}
							else if (value > num)
							{
								num = value;
							}
						}
					}
					continue;
				}
				// Scalars get the same conversion. The cast below relies on each non-bfq result
				// being a boxed double.
				obj = bbj.ᜀ(obj, mrd.ᜧ().mem());
				if (obj is bfq)
				{
					return obj;
				}
				double converted = (double)obj;
				if (flag)
				{
					num = converted;
					flag = false;
				}
				else if (converted > num)
				{
					num = converted;
				}
			}
			if (flag)
			{
				return 0.0;
			}
			return num;
		}

		/// <summary>
		/// Smallest-value counterpart of mrv, with the same conversion and error rules; value &lt;
		/// num decides replacement, so items 4, 2, 7 give 2.
		/// </summary>
		private object mrw(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + A_1.ᝀ());
			}
			double num = 0.0;
			bool flag = true;
			for (int num2 = 0; num2 < A_0.ᜃ().Count; num2++)
			{
				wu argument = (wu)A_0.ᜃ()[num2];
				object obj = ឫ(argument, A_1);
				if (obj == null)
				{
					continue;
				}
				if (obj is bfq)
				{
					return obj;
				}
				if (obj is Array)
				{
					Array rows = (Array)obj;
					for (int i = 0; i < rows.Length; i++)
					{
						Array row = (Array)rows.GetValue(i);
						if (row == null)
						{
							continue;
						}
						for (int j = 0; j < row.Length; j++)
						{
							object item = bbj.ᜀ(row.GetValue(j), mrd.ᜧ().mem());
							if (item is bfq)
							{
								return item;
							}
							double value = (double)item;
							if (flag)
							{
								num = value;
								flag = false;
							}
							else if (value < num)
							{
								num = value;
							}
						}
					}
					continue;
				}
				obj = bbj.ᜀ(obj, mrd.ᜧ().mem());
				if (obj is bfq)
				{
					return obj;
				}
				double converted = (double)obj;
				if (flag)
				{
					num = converted;
					flag = false;
				}
				else if (converted < num)
				{
					num = converted;
				}
			}
			// 0.0 comes back only when no argument produced a value, as with all-null arguments or
			// empty rows.
			if (flag)
			{
				return 0.0;
			}
			return num;
		}
	}
