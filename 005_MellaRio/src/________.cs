/*
 * Evaluates function arguments through ឫ and reshapes the results for three kinds of calculation,
 * passing mrd.ᜧ().mem() into each number and date conversion. CollectArguments fills three
 * caller-owned lists in step, one entry per argument: the evaluated value, a text rendering and a
 * reference or null. CalculateText formats the first argument using the second as format text.
 * CalculateFromArrays flattens two equally shaped nested arrays into doubles for bfi.
 * CalculateFromLists converts a number and two lists for sprᾅ.ᜀ.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ {
		#region Misc
		/// <summary>
		/// Adds nothing when function.ᜃ() is null; otherwise values, texts and references each grow
		/// by exactly one entry per argument, in argument order, so index i means the same argument
		/// in all three.
		/// </summary>
		private void CollectArguments(wu function, abp context, System.Collections.ArrayList values, System.Collections.ArrayList texts, aap references)
		{
			if (function.ᜃ() == null)
			{
				return;
			}

			for (int i = 0; i < function.ᜃ().Count; i++)
			{
				wu item = (wu)function.ᜃ()[i];
				object value = ឫ(item, context);
				// bfq values are converted with ahf.ᜀ at the top level and inside arrays up to two
				// levels deep; deeper levels are left as they are. Array elements are replaced in
				// place with SetValue, so the array returned by ឫ is itself changed.
				if (value is bfq)
				{
					value = ahf.ᜀ((bfq)value);
				}
				else if (value is System.Array)
				{
					System.Array array = (System.Array)value;
					for (int j = 0; j < array.Length; j++)
					{
						object element = array.GetValue(j);
						if (element is bfq)
						{
							array.SetValue(ahf.ᜀ((bfq)element), j);
						}
						else if (element is System.Array)
						{
							System.Array innerArray = (System.Array)element;
							for (int k = 0; k < innerArray.Length; k++)
							{
								object innerElement = innerArray.GetValue(k);
								if (innerElement is bfq)
								{
									innerArray.SetValue(ahf.ᜀ((bfq)innerElement), k);
								}
							}
						}
					}
				}
				values.Add(value);
				StringBuilder sb = new StringBuilder();
				mrd.omn().ᜫ().ᜀ(sb, item, context.kdy(), context.ᜧ(), false);
				texts.Add(sb.ToString());
				// An argument without ᜁ still gets a null reference, which keeps the three lists
				// aligned.
				if (item.ᜁ() == null)
				{
					references.ᜀ((sprᦡ)null);
					continue;
				}
				aap list = new aap();
				// Parses the whole of item.ᜁ(), from index 0 to its last index, into list.
				sprↅ.ᜀ(item.ᜁ(), 0, item.ᜁ().Length - 1, context.kdy(), context.ᜧ(), mrd.omn(), context.kdx(), list, false, (string)null, context.kdx().owl().ᜮ());
				// Only a single parsed result counts as the reference; zero or several results
				// give null.
				if (list.Count == 1)
				{
					references.ᜀ(list.ᜀ(0));
				}
				else
				{
					references.ᜀ((sprᦡ)null);
				}
			}
		}

		/// <summary>
		/// Throws xm unless there are exactly two arguments. A null first argument is treated as 0.
		/// </summary>
		private object CalculateText(wu function, abp context)
		{
			if (function.ᜃ() == null || function.ᜃ().Count != 2)
			{
				throw new xm(bsi.ᜅ, RecordTableEnumerator.b("\u2878ԇ\uf317䓚炾더봒⦨㩚Ὤ溶㿖盘岌돎멈咲킸䮶揢ႺՖ", 7) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("\u2878ԇ\uf317䓚炾더봒⦨㩚", 7) + context.ᝀ());
			}
			object obj = ឫ((wu)function.ᜃ()[0], context);
			if (obj == null)
			{
				obj = 0d;
			}
			else if (obj is bfq)
			{
				return obj;
			}
			bool isNumber = true;
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			// Booleans return a fixed string at once and never evaluate the second argument.
			case TypeCode.Boolean:
				if ((bool)obj)
				{
					return RecordTableEnumerator.b("Ԁ܂ݾإҨ\u070c\u07fdߧ㉂㙡㣯㕙捵䩲", 7);
				}
				return RecordTableEnumerator.b("", 7);
			case TypeCode.Double:
				break;
			case TypeCode.DateTime:
				isNumber = false;
				break;
			case TypeCode.String:
			{
				string valueText = (string)obj;
				// A string becomes a double or a DateTime only when the matching bxj check accepts
				// it and parsing succeeds; otherwise the original string is returned unformatted.
				if (bxj.ᜇ(valueText))
				{
					try
					{
						obj = double.Parse(valueText);
					}
					catch
					{
						return obj;
					}
				}
				else if (bxj.ᜊ(valueText))
				{
					try
					{
						obj = System.DateTime.Parse(valueText);
						isNumber = false;
					}
					catch
					{
						return obj;
					}
				}
				else
				{
					return obj;
				}
				break;
			}
			// Any other type returns its ToString() without formatting.
			default:
				return obj.ToString();
			}
			object obj2 = ឫ((wu)function.ᜃ()[1], context);
			if (obj2 == null)
			{
				return "";
			}
			if (obj2 is bfq)
			{
				return obj2;
			}
			string text = null;
			typeCode = Type.GetTypeCode(obj2.GetType());
			switch (typeCode)
			{
			// A boolean format gives bfq.ᜈ, while a double format is turned into its ToString()
			// text.
			case TypeCode.Boolean:
				return bfq.ᜈ;
			case TypeCode.Double:
				text = obj2.ToString();
				break;
			case TypeCode.String:
				text = (string)obj2;
				break;
			default:
				return obj2.ToString();
			}
			// For a number whose format matches apz.nxm, two specific texts return whole hours:
			// 0.5 gives 12 and 1.75 gives 42. A negative number gives bfq.ᜈ. Any other number is
			// converted to a DateTime and formatted on the date path.
			if (Regex.IsMatch(text, apz.nxm, RegexOptions.IgnoreCase) && isNumber)
			{
				if (text == RecordTableEnumerator.b("", 7) || text == RecordTableEnumerator.b("", 7))
				{
					return (double)(int)((double)obj * 24d);
				}
				if ((double)obj < 0.0)
				{
					return bfq.ᜈ;
				}
				obj = bpr.ᜀ((double)obj, mrd.ᜧ().mem());
				isNumber = false;
			}
			if (!isNumber)
			{
				DateTime dt = (DateTime)obj;
				// Only the first element returned by apz.ᜀ is used, and it replaces text before
				// the date is formatted.
				object[] array = apz.ᜀ(text, mrd.ᜧ().ᜤ(), false);
				text = (string)array[0];
				return apz.ᜁ(text, dt, mrd.ᜧ().ᜤ(), mrd.ᜧ().mem());
			}
			double num = (double)obj;
			return apz.ᜁ(text, num, mrd.ᜧ().mem(), false);
		}

		private object CalculateFromArrays(wu function, abp context)
		{
			object obj = ឫ((wu)function.ᜃ()[0], context);
			object obj2 = ឫ((wu)function.ᜃ()[1], context);
			// The third argument replaces this default only when it evaluates to a Double.
			double num = 0.1;
			if (function.ᜃ().Count == 3)
			{
				object obj3 = ឫ((wu)function.ᜃ()[2], context);
				if (obj3 != null && Type.GetTypeCode(obj3.GetType()) == TypeCode.Double)
				{
					num = (double)obj3;
				}
			}
			// A null argument gives bfq.ᜂ. A scalar first argument gives its own bfq value, bfq.ᜅ
			// when the second is an array, and bfq.ᜂ otherwise.
			if (obj == null || obj2 == null)
			{
				return bfq.ᜂ;
			}
			if (!(obj is System.Array))
			{
				if (obj is bfq)
				{
					return obj;
				}
				if (obj2 is System.Array)
				{
					return bfq.ᜅ;
				}
				return bfq.ᜂ;
			}
			if (!(obj2 is System.Array))
			{
				if (obj2 is bfq)
				{
					return obj2;
				}
				return bfq.ᜅ;
			}
			System.Array array2 = (System.Array)obj;
			int rowCount = array2.Length;
			// The width of the first row is used for every row.
			int columnCount = ((System.Array)array2.GetValue(0)).Length;
			// Cells are stored row by row at i*columnCount+j; with 3 columns, row 1 column 2 lands
			// at 5. Null cells stay 0, dates go through bpr.ᜀ, and any other type gives bfq.ᜈ.
			double[] firstValues = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				System.Array array4 = (System.Array)array2.GetValue(i);
				for (int j = 0; j < columnCount; j++)
				{
					object obj4 = array4.GetValue(j);
					if (obj4 == null)
					{
						continue;
					}
					switch (Type.GetTypeCode(obj4.GetType()))
					{
					case TypeCode.Double:
						firstValues[i * columnCount + j] = (double)obj4;
						break;
					case TypeCode.DateTime:
						firstValues[i * columnCount + j] = bpr.ᜀ((DateTime)obj4, mrd.ᜧ().mem());
						break;
					default:
						return bfq.ᜈ;
					}
				}
			}
			System.Array array3 = (System.Array)obj2;
			// Shape is checked only after the first array has been converted, so a bad cell there
			// yields bfq.ᜈ even when the shapes differ.
			if (array3.Length != rowCount)
			{
				return bfq.ᜅ;
			}
			if (((System.Array)array3.GetValue(0)).Length != columnCount)
			{
				return bfq.ᜅ;
			}
			double[] secondValues = new double[firstValues.Length];
			for (int k = 0; k < rowCount; k++)
			{
				System.Array array5 = (System.Array)array3.GetValue(k);
				for (int m = 0; m < columnCount; m++)
				{
					object obj5 = array5.GetValue(m);
					if (obj5 == null)
					{
						continue;
					}
					switch (Type.GetTypeCode(obj5.GetType()))
					{
					case TypeCode.Double:
						secondValues[k * columnCount + m] = (double)obj5;
						break;
					case TypeCode.DateTime:
						secondValues[k * columnCount + m] = bpr.ᜀ((DateTime)obj5, mrd.ᜧ().mem());
						break;
					default:
						return bfq.ᜈ;
					}
				}
			}
			bfi calculator = new bfi();
			return calculator.ᜀ(firstValues, secondValues, num);
		}

		private object CalculateFromLists(wu function, abp context)
		{
			// The first argument must convert to a double; any other result, such as a bfq value,
			// is returned unchanged.
			object obj = bbj.ᜁ(ឫ((wu)function.ᜃ()[0], context), mrd.ᜧ().mem());
			if (!(obj is double))
			{
				return obj;
			}
			double num = (double)obj;
			object first = ឫ((wu)function.ᜃ()[1], context);
			object second = ឫ((wu)function.ᜃ()[2], context);
			System.Collections.ArrayList firstList = new System.Collections.ArrayList();
			System.Collections.ArrayList secondList = new System.Collections.ArrayList();
			if (!(first is System.Array))
			{
				return bfq.ᜅ;
			}
			System.Array firstRows = (System.Array)first;
			if (second is System.Array)
			{
				System.Array secondRows = (System.Array)second;
				// A row count mismatch gives bfq.ᜅ and a width mismatch in the first row gives
				// bfq.ᜈ. Null cells give bfq.ᜈ and failed conversions return the converted value.
				if (firstRows.Length != secondRows.Length)
				{
					return bfq.ᜅ;
				}
				if (((System.Array)firstRows.GetValue(0)).Length != ((System.Array)secondRows.GetValue(0)).Length)
				{
					return bfq.ᜈ;
				}
				for (int i = 0; i < firstRows.Length; i++)
				{
					System.Array firstRow = (System.Array)firstRows.GetValue(i);
					System.Array secondRow = (System.Array)secondRows.GetValue(i);
					for (int j = 0; j < firstRow.Length; j++)
					{
						object item = firstRow.GetValue(j);
						if (item == null)
						{
							return bfq.ᜈ;
						}
						item = bbj.ᜁ(item, mrd.ᜧ().mem());
						if (!(item is double))
						{
							return item;
						}
						firstList.Add(item);
						object item2 = secondRow.GetValue(j);
						if (item2 == null)
						{
							return bfq.ᜈ;
						}
						item2 = bbj.ᜁ(item2, mrd.ᜧ().mem());
						if (!(item2 is double))
						{
							return item2;
						}
						// Second values are floored here, so 2.7 becomes 2 and -1.5 becomes -2. A
						// scalar second argument is not floored.
						secondList.Add(Math.Floor((double)item2));
					}
				}
			}
			else
			{
				object single = bbj.ᜁ(second, mrd.ᜧ().mem());
				if (!(single is double))
				{
					return single;
				}
				secondList.Add(single);
				// A scalar second argument needs a single-row first array. Only a one-cell row
				// adds to firstList; a wider row leaves it empty.
				if (firstRows.Length != 1)
				{
					return bfq.ᜅ;
				}
				System.Array row = (System.Array)firstRows.GetValue(0);
				if (row.Length == 1)
				{
					object cell = bbj.ᜁ(row.GetValue(0), mrd.ᜧ().mem());
					if (!(cell is double))
					{
						return cell;
					}
					firstList.Add(cell);
				}
			}
			return sprᾅ.ᜀ(num, firstList, secondList);
		}
		#endregion
	}
