/*
 * Reads and writes the XML form of a shape's adjustment data: column specs, group records with
 * positions, and named formula records. Attribute text becomes a long through ParseLongValue:
 * either a plain number or an encoded id that points into KnownNames, the AdjustRecord list or the
 * ShapeAdjust array. FormatLongValue turns such a long back into text using the same ranges.
 * BuildRelationList fills the shared name-to-id dictionary that ParseLongValue reads and extends,
 * and the list it returns is the one ParseLongValue appends new records to. Each Write method
 * either removes its element when there is nothing to write, or clears the element and rebuilds
 * all of its children from the current array.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;


	internal partial class ShapeAdjustState
	{
		/// <summary>
		/// Writes Columns as one child element per ColumnSpec. An empty or null array removes the
		/// element instead of leaving it empty.
		/// </summary>
		internal void WriteStyleGroups(XmlElementNode A_0)
		{
			int key = 5;
			string text = Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0002\x0002\x0004\x0004\x0000", key);
			if (Columns == null || Columns.Length == 0)
			{
				A_0.removeChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), text);
				return;
			}
			XmlElementNode after = A_0.getOrAddChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), text);
			// Clearing the reused element first means children from an earlier write are not
			// duplicated.
			after.RemoveAll();
			ShapeAdjustState.ColumnSpec[] array = Columns;
			for (int num = 0; num < array.Length; num++)
			{
				ShapeAdjustState.ColumnSpec val = array[num];
				XmlElementNode lst = after.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), text);
				// Each value goes through FormatLongValue, so an encoded reference is written back
				// as its name rather than as the raw long.
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "R", FormatLongValue(val.Value0, Adjustments2, Adjustments));
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "A", FormatLongValue(val.Value1, Adjustments2, Adjustments));
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "G", FormatLongValue(val.Value2, Adjustments2, Adjustments));
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "B", FormatLongValue(val.Value3, Adjustments2, Adjustments));
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "Alpha", FormatLongValue(val.Value4, Adjustments2, Adjustments));
				lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "Depth", FormatLongValue(val.Value5, Adjustments2, Adjustments));
				// The nested child carries the spec's Point, with X written as R and Y as G.
				XmlElementNode item = lst.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), text);
				item.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "R", FormatLongValue(val.Point.X, Adjustments2, Adjustments));
				item.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0003\x0001\x0004\x0001\x0006\x0002\x0005\u0002", key), "G", FormatLongValue(val.Point.Y, Adjustments2, Adjustments));
			}
		}

		/// <summary>
		/// Returns null when the container element is missing, so callers can tell "absent" apart
		/// from an empty array. Each entry's t attribute comes from the entry itself, while x and y
		/// come from its nested child. The raw strings, the dictionary and the list go to the
		/// GroupRecord constructor.
		/// </summary>
		internal static ShapeAdjustState.GroupRecord[] BuildColorEntries(XmlElementNode A_0, System.Collections.IDictionary A_1, System.Collections.ArrayList A_2)
		{
			int key = 5;
			string text = Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key);
			XmlElementNode eDL = A_0.getChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
			if (eDL == null)
			{
				return null;
			}
			XmlElementNode[] array2 = eDL.getChildren(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
			ShapeAdjustState.GroupRecord[] array = new ShapeAdjustState.GroupRecord[array2.Length];
			int num = 0;
			XmlElementNode[] array3 = array2;
			for (int num3 = 0; num3 < array3.Length; num3++)
			{
				XmlElementNode sprChild = array3[num3];
				XmlElementNode sprChild2 = sprChild.getChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
				string attribute = sprChild2.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "x");
				string attribute2 = sprChild2.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "y");
				string attribute3 = sprChild.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "t");
				// num always equals num3 here, so the array is filled exactly to its length.
				array[num++] = new ShapeAdjustState.GroupRecord(attribute, attribute2, attribute3, A_1, A_2);
			}
			return array;
		}

		/// <summary>
		/// Mirror of BuildColorEntries: each GroupRecord becomes an entry holding t, with a nested
		/// child holding the x and y of Position.
		/// </summary>
		internal void WriteColorEntries(XmlElementNode A_0)
		{
			int key = 16;
			string text = Spire.Presentation.Collections.TextLineFormatCollection.b("\x0002\x0001\x000f\x0002", key);
			if (ColorEntries == null || ColorEntries.Length == 0)
			{
				A_0.removeChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
				return;
			}
			XmlElementNode spr = A_0.getOrAddChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
			spr.RemoveAll();
			ShapeAdjustState.GroupRecord[] array = ColorEntries;
			for (int num = 0; num < array.Length; num++)
			{
				ShapeAdjustState.GroupRecord jh = array[num];
				XmlElementNode spr2 = spr.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
				XmlElementNode spr3 = spr2.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), text);
				spr3.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "x", FormatLongValue(jh.Position.X, Adjustments2, Adjustments));
				spr3.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "y", FormatLongValue(jh.Position.Y, Adjustments2, Adjustments));
				spr2.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0005\u0005\x0004\x0000", key), "t", FormatLongValue(jh.Value, Adjustments2, Adjustments));
			}
		}

		/// <summary>
		/// Registers every name in KnownNames as -1, -2, … in order. It then gives each "name"
		/// attribute the next negative id, so all of them are in A_1 before any AdjustRecord is
		/// built with it.
		/// </summary>
		internal static ArrayList BuildRelationList(XmlElementNode A_0, System.Collections.IDictionary A_1)
		{
			int key = 0;
			string text3 = Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key);
			XmlElementNode node = A_0.getChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), text3);
			int num3 = 1;
			string[] array3 = KnownNames;
			for (int num4 = 0; num4 < array3.Length; num4++)
			{
				string text4 = array3[num4];
				A_1[text4] = -(num3++);
			}
			if (node == null)
			{
				// Even with no element, the known names have already been added to A_1.
				return new System.Collections.ArrayList();
			}
			XmlElementNode[] array = node.getChildren(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), text3);
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(array.Length);
			for (int num2 = 0; num2 < array.Length; num2++)
			{
				XmlElementNode val2 = array[num2];
				string attribute = val2.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), "name");
				A_1[attribute] = -(num3++);
				// Placeholder slots reserve index i for the i-th element. Anything appended to the
				// list later lands after these slots.
				arrayList.Add(null);
			}
			// The counter restarts at zero and now counts records rather than continuing the name
			// ids.
			num3 = 0;
			System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
			for (int num2 = 0; num2 < array.Length; num2++)
			{
				XmlElementNode val = array[num2];
				string text = val.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), "path");
				AdjustRecord obj = new AdjustRecord(text, val.getChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), "gdLst", Spire.Presentation.Collections.TextLineFormatCollection.b("\x0000\x0000", key)), A_1, arrayList);
				arrayList[num3++] = obj;
				// The id is -(index + 12): record 0 gets -12, record 1 gets -13. FormatLongValue
				// maps these back to A_1 index 0 and 1. This overwrites any id an earlier record
				// with the same path stored.
				A_1[text] = -(num3 + 11);
				// A repeated path gets a suffixed Name. Each retry formats the previous candidate
				// together with an increasing counter until the hashtable has no such key.
				if (hashtable.Contains(text))
				{
					int num = 0;
					string text2 = text;
					do
					{
						text2 = string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0004\x0001\x0002\x0003\x0000", key), text2, num++);
					}
					while (hashtable.Contains(text2));
					obj.Name = text2;
				}
				hashtable[obj.Name] = obj.Name;
			}
			return arrayList;
		}

		/// <summary>
		/// Writes only records whose IsBuiltIn is false. When A_1 is null or every record is built
		/// in, the element is removed.
		/// </summary>
		internal static void WriteRelations(XmlElementNode A_0, AdjustRecord[] A_1, Spire.Presentation.ShapeAdjust[] A_2)
		{
			int key = 16;
			string text = Spire.Presentation.Collections.TextLineFormatCollection.b("\x0002\x0006\x000f", key);
			int count = 0;
			if (A_1 != null)
			{
				for (int num = 0; num < A_1.Length; num++)
				{
					if (!A_1[num].IsBuiltIn)
					{
						count++;
					}
				}
			}
			if (count == 0)
			{
				A_0.removeChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0005\x0005\u0005", key), text);
				return;
			}
			XmlElementNode sprChild = A_0.getOrAddChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0005\x0005\u0005", key), text);
			sprChild.RemoveAll();
			for (int num4 = 0; num4 < A_1.Length; num4++)
			{
				AdjustRecord record = A_1[num4];
				if (record.IsBuiltIn)
				{
					continue;
				}
				XmlElementNode sprChild2 = sprChild.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0005\x0005\u0005", key), text);
				// Each written child pairs the record's reference name with its formula. The
				// formula is rendered against the full record list and the adjust array.
				sprChild2.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0005\x0005\u0005", key), "\x0002\x0001\x000f\x0002", record.ToReference());
				sprChild2.addChild(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0005\x0005\u0005", key), "\x0001\x0007\u0001\x0001\u0002\x0004\x0000\x0004\x0004\x0001", record.ToFormula(A_1, A_2));
			}
		}

		/// <summary>
		/// An empty string returns long.MaxValue, which FormatLongValue writes back as "". A plain
		/// integer, with optional sign and spaces after the sign, is returned as is. Any other text
		/// is looked up in A_1 as a whole. If it is unknown, it is parsed as an optional leading
		/// integer, an inner name, and an optional trailing "d" plus divisor; a new MultiplyDivide
		/// AdjustRecord is then appended to A_2. Example: "3wd2" gives multiplier 3, inner text "w"
		/// and divisor 2.
		/// </summary>
		internal static long ParseLongValue(string A_0, System.Collections.IDictionary A_1, System.Collections.ArrayList A_2)
		{
			int key = 8;
			if (A_0 == "")
			{
				return long.MaxValue;
			}
			int num2 = 0;
			int num = A_0.Length;
			while (num2 < num && A_0[num2] == ' ')
			{
				num2++;
			}
			int sign = 1;
			if (A_0[num2] == '-')
			{
				num2++;
				sign = -1;
				while (num2 < num && A_0[num2] == ' ')
				{
					num2++;
				}
			}
			else if (A_0[num2] == '+')
			{
				num2++;
				while (num2 < num && A_0[num2] == ' ')
				{
					num2++;
				}
			}
			long result = 0L;
			bool flag = true;
			while (num2 < num)
			{
				char c = A_0[num2];
				// On the first non-digit, result holds the leading number, and num2 points at
				// where the inner name begins.
				if (c < '0' || c > '9')
				{
					flag = false;
					break;
				}
				result = result * 10L + (c - '0');
				num2++;
			}
			if (flag)
			{
				return sign * result;
			}
			object obj = A_1[A_0];
			if (obj == null)
			{
				// A missing leading number acts as multiplier 1.
				if (result == 0L)
				{
					result = 1L;
				}
				num--;
				long num4 = 1L;
				long num5 = 0L;
				// Scans digits backwards from the end to read the divisor. num4 is the place
				// value: 1, 10, 100…
				while (num2 < num && A_0[num] >= '0' && A_0[num] <= '9')
				{
					num5 += (A_0[num--] - '0') * num4;
					num4 *= 10L;
				}
				// With no divisor, num is moved back to the end, so the inner text runs to the end
				// of the string.
				if (num5 == 0L)
				{
					num++;
					num5 = 1L;
				}
				else if (num == num2 || A_0[num] != 'd')
				{
					throw new Spire.Presentation.DocumentReadException(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0002\x0002\x0004\x0004\x0000", key), A_0));
				}
				string text = A_0.Substring(num2, num - num2);
				// If the inner text is the whole string (no number and no divisor), the recursive
				// call below would parse the same text again, so this case throws.
				if (A_0 == text)
				{
					throw new Spire.Presentation.DocumentReadException(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0002\x0002\x0004\x0004\x0000", key), A_0));
				}
				// The slot is reserved and the id is stored in A_1 before the recursive parse. Its
				// id -Count-11 maps back to index Count-1 in FormatLongValue.
				A_2.Add(null);
				object id;
				A_1[A_0] = id = -A_2.Count - 11;
				obj = id;
				A_2[A_2.Count - 1] = new AdjustRecord(A_0, ArithmeticOp.MultiplyDivide, ParseLongValue(text, A_1, A_2), sign * result, num5, true);
			}
			// Negative ids encode below -27273042329600 and non-negative ids at or above
			// 27273042316900. Plain numbers inside that band stay distinct from references.
			int num3 = (int)obj;
			if (num3 >= 0)
			{
				return 27273042316900L + num3;
			}
			return -27273042329600L + num3;
		}

		/// <summary>
		/// Inverts ParseLongValue's encoding. Just below the lower bound, ids -1 to -11 give
		/// KnownNames[0..10]. Further below, id -n-12 gives A_1[n]. Above the upper bound, base+k
		/// gives A_2[k-1]. Anything in between is written as a plain number.
		/// </summary>
		internal static string FormatLongValue(long A_0, AdjustRecord[] A_1, Spire.Presentation.ShapeAdjust[] A_2)
		{
			if (A_0 < -27273042329600L)
			{
				if (A_0 > -27273042329612L)
				{
					return KnownNames[-27273042329601L - A_0];
				}
				// Example: id -12 encodes as -27273042329612, and -27273042329612 minus that value
				// is 0, so A_1[0] is used.
				return A_1[-27273042329612L - A_0].ToReference();
			}
			if (A_0 > 27273042316900L)
			{
				if (A_0 != long.MaxValue)
				{
					return A_2[A_0 - 27273042316900L - 1L].ReferenceName;
				}
				return "";
			}
			return XmlConvert.ToString(A_0);
		}

		/// <summary>
		/// Requires the first three characters to match a fixed prefix, compared case-sensitively,
		/// and otherwise throws AppException. It skips any characters up to and including space
		/// after the prefix and parses the rest as an Int32 with XmlConvert.
		/// </summary>
		private static int ParseIndex(string A_0)
		{
			int key = 11;
			int i = 3;
			if (string.Compare(A_0, 0, Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key), 0, 3, false) != 0)
			{
				throw new Spire.Presentation.AppException(Spire.Presentation.Collections.TextLineFormatCollection.b("\x0001\x0006\x0000\x0001\x0003", key));
			}
			while (i < A_0.Length && A_0[i] <= ' ')
			{
				i++;
			}
			return XmlConvert.ToInt32(A_0.Substring(i, A_0.Length - i));
		}
	}
