/*
 * Parses a text format section into literal segments split at '@', where the value text is
 * inserted, and records '*' and '_' markers with their positions, then uses those segments to
 * render typed values into a FormatPart. Tokenize fills the segment, total-length and marker
 * arrays that every later formatting call reads. FormatTypedValue defers to the base formatter
 * first and only builds text itself when the base result is still Unformatted. The fields tvi and
 * tvj are a write cursor and a marker cursor that FormatContent resets before each use by
 * AppendSegment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

	internal class PatternTokenizer : FormatterBase2
	{
		internal PatternTokenizer(FormatContext A_0, string A_1)
			: base(A_0, A_1)
		{
		}

		internal override int[] SegmentLengths
		{
			get
			{
				return tvh;
			}
		}

		internal int TotalLength
		{
			get
			{
				return tve;
			}
		}

		internal bool IsSingleSegment
		{
			get
			{
				// Fewer than two segments means the pattern had no '@', so the value text is never
				// inserted.
				return tvd.Length < 2;
			}
		}

		protected override void Tokenize(char[] A_0, int A_1, int A_2)
		{
			List<string> list = new List<string>(3);
			List<int> list2 = null;
			List<int> list3 = null;
			List<int> list4 = null;
			StringBuilder stringBuilder = new StringBuilder(A_2 - A_1);
			while (A_1 < A_2)
			{
				switch (A_0[A_1])
				{
				case '[':
					// Culture.adbj returns the index to resume from, and continue skips the usual
					// increment at the end of the loop.
					A_1 = Culture.adbj(A_0, A_1, A_2, null, true);
					continue;
				case '\\':
					A_1++;
					if (A_1 < A_2)
					{
						stringBuilder.Append(A_0[A_1]);
					}
					break;
				case ']':
				case '^':
					stringBuilder.Append(A_0[A_1]);
					break;
				case '*':
				case '_':
					// A '*' or '_' as the last character is dropped, because it has no following
					// character to record.
					if (A_1 + 1 < A_2)
					{
						if (list2 == null)
						{
							list2 = new List<int>(3);
							list3 = new List<int>(3);
							list4 = new List<int>(3);
						}
						// The segment index, the offset within that segment and the packed marker
						// are kept in matching order, so index j in each list describes the same
						// marker.
						list2.Add(list.Count);
						list3.Add(stringBuilder.Length);
						list4.Add(FormatPart.adat(A_0[A_1] == '*', stringBuilder.Length, A_0[A_1 + 1]));
						// Skips the marker's argument character so it is not copied as literal
						// text.
						A_1++;
					}
					break;
				case '@':
					if (stringBuilder.Length > 0)
					{
						list.Add(stringBuilder.ToString());
						stringBuilder.Length = 0;
					}
					else
					{
						// A segment with no literal text is stored as null, so "@@" gives three
						// null segments and tve of 0.
						list.Add(null);
					}
					break;
				case '"':
					A_1++;
					// Copies up to the closing quote; the increment after the switch then steps
					// past that quote.
					while (A_1 < A_2 && A_0[A_1] != '"')
					{
						stringBuilder.Append(A_0[A_1]);
						A_1++;
					}
					break;
				default:
					stringBuilder.Append(A_0[A_1]);
					break;
				}
				A_1++;
			}
			if (stringBuilder.Length > 0)
			{
				list.Add(stringBuilder.ToString());
			}
			else
			{
				list.Add(null);
			}
			tvd = new char[list.Count][];
			tve = 0;
			int i = 0;
			foreach (string item in list)
			{
				if (item != null)
				{
					tvd[i] = item.ToCharArray();
					tve += tvd[i].Length;
				}
				i++;
			}
			if (list4 != null)
			{
				tvh = new int[list4.Count];
				tvf = new int[tvh.Length];
				tvg = new int[tvh.Length];
				for (int j = 0; j < tvh.Length; j++)
				{
					tvf[j] = list2[j];
					tvg[j] = list3[j];
					tvh[j] = list4[j];
				}
			}
		}

		public override FormatPart FormatValue(DateFormatInput A_0, TypeCode A_1, object A_2)
		{
			return FormatTypedValue(A_0, A_1, A_2, false);
		}

		internal FormatPart FormatTypedValue(DateFormatInput A_0, TypeCode A_1, object A_2, bool A_3)
		{
			FormatPart part = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
			if (part.adav() != ValueKind3.Unformatted)
			{
				return part;
			}
			switch (A_1)
			{
			case TypeCode.Boolean:
				// Booleans are written in upper case, for example "TRUE".
				FormatContent(A_0, A_2.ToString().ToUpper(), part, A_3);
				break;
			case TypeCode.Int32:
				FormatContent(A_0, (double)(int)A_2, part, A_3);
				break;
			case TypeCode.Double:
				FormatContent(A_0, (double)A_2, part, A_3);
				break;
			case TypeCode.DateTime:
				__n5feceb66ffc86f38d952786c((DateTime)A_2);
				FormatContent(A_0, __n5feceb66ffc86f38d952786c((DateTime)A_2), part, A_3);
				break;
			case TypeCode.Decimal:
				FormatContent(A_0, A_2.ToString(), part, A_3);
				break;
			}
			return part;
		}

		private void FormatContent(DateFormatInput A_0, double A_1, FormatPart A_2, bool A_3)
		{
			if (IsSingleSegment)
			{
				FormatSingleSegment(A_2, A_1 < 0.0);
				return;
			}
			// When A_3 is set, the text is left empty instead of asking the other formatter for a
			// number string.
			SetPlainText(A_2, A_3 ? "" : ((FormatterBase2)Culture.adbk().mig()).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1).adax());
		}

		private void FormatContent(DateFormatInput A_0, string A_1, FormatPart A_2, bool A_3)
		{
			if (IsSingleSegment)
			{
				if (A_3)
				{
					FormatSingleSegment(A_2, false);
				}
				else
				{
					SetPlainText(A_2, A_1);
				}
				return;
			}
			if (tvh != null)
			{
				A_2.adat(tvh);
			}
			char[] array = A_1.ToCharArray();
			// Each '@' takes one copy of the value, so "ab@cd" with "xy" needs 4 + 2 * 1 = 6 chars
			// and gives "abxycd".
			char[] array2 = new char[tve + array.Length * (tvd.Length - 1)];
			tvi = 0;
			tvj = 0;
			AppendSegment(array2, 0, A_2);
			for (int i = 1; i < tvd.Length; i++)
			{
				Array.Copy(array, 0, array2, tvi, array.Length);
				tvi += array.Length;
				AppendSegment(array2, i, A_2);
			}
			A_2.adat(ValueKind3.Text, array2);
		}

		private void SetPlainText(FormatPart A_0, string A_1)
		{
			A_0.adat((int[])null);
			A_0.adat(Color.Empty);
			A_0.adat(ValueKind3.Text, A_1);
		}

		private void FormatSingleSegment(FormatPart A_0, bool A_1)
		{
			if (tvh != null)
			{
				A_0.adat(tvh);
				for (int i = 0; i < tvh.Length; i++)
				{
					if (A_1)
					{
						// A negative value gets a leading '-', so each marker offset moves right
						// by one.
						A_0.adat(i, 1 + tvg[i]);
					}
					else
					{
						A_0.adat(i, tvg[i]);
					}
				}
			}
			char[] array;
			if (A_1)
			{
				if (tvd[0] == null)
				{
					array = new char[1]
					{
						'-'
					};
				}
				else
				{
					array = new char[tvd[0].Length + 1];
					Array.Copy(tvd[0], 0, array, 1, tvd[0].Length);
					array[0] = '-';
				}
			}
			else if (tvd[0] == null)
			{
				array = new char[0];
			}
			else
			{
				array = tvd[0];
			}
			A_0.adat(ValueKind3.Text, array);
		}

		private void AppendSegment(char[] A_0, int A_1, FormatPart A_2)
		{
			if (tvh != null)
			{
				// Markers were recorded in segment order, so this drains only those for segment
				// A_1 and turns their offsets into absolute offsets by adding tvi.
				while (tvj < tvf.Length && tvf[tvj] == A_1)
				{
					A_2.adat(tvj, tvi + tvg[tvj]);
					tvj++;
				}
			}
			char[] array = tvd[A_1];
			if (array != null)
			{
				Array.Copy(array, 0, A_0, tvi, array.Length);
				tvi += array.Length;
			}
		}

		public override ValueKind3 Kind
		{
			get
			{
				return ValueKind3.Text;
			}
		}

		public override void Visit(FormatSettings A_0)
		{
		}
	}
