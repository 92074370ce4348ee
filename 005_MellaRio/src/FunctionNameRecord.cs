/*
 * Builds a kind-165 record with an 8-byte payload. Byte 0 is 1 when the builder reports default,
 * and bytes 4–7 hold the index of the builder's name in BitConverter's machine byte order.
 */
using System;
using System.Collections.Generic;

internal class FunctionNameRecord : SerializableRecord
	{
		internal FunctionNameRecord(ColumnBuilder builder)
		{
			this.Kind = 165;
			this.Payload = new byte[8];
			if (builder.IsDefault())
			{
				this.Payload[0] = 1;
			}
			// With a null Name, bytes 4–7 stay zero, which is the same value GetNameIndex returns
			// for null.
			if (builder.Name != null)
			{
				Array.Copy(BitConverter.GetBytes(FunctionNameRecord.GetNameIndex(builder.Name)), 0, this.Payload, 4, 4);
			}
		}

		/// <summary>
		/// Fills the shared LookupTables.NameIndexes on first use, then returns a name's table
		/// position plus one, e.g. "Axis" gives 8, then 9. Null or unknown names return 0, and
		/// matching is case-sensitive.
		/// </summary>
		internal static int GetNameIndex(string name)
		{
			if (name == null)
			{
				return 0;
			}
			if (LookupTables.NameIndexes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add("Column", 0);
				dictionary.Add("Node", 1);
				dictionary.Add("Relationship", 2);
				dictionary.Add("Constraint", 3);
				dictionary.Add("IndexDetail", 4);
				dictionary.Add("Format", 5);
				dictionary.Add("FloatFormat", 6);
				dictionary.Add("Property", 7);
				dictionary.Add("Axis", 8);
				dictionary.Add("Event", 9);
				dictionary.Add("Item", 10);
				dictionary.Add("PageBreak", 11);
				LookupTables.NameIndexes = dictionary;
			}
			int num;
			if (!LookupTables.NameIndexes.TryGetValue(name, out num))
			{
				return 0;
			}
			switch (num)
			{
			case 0:
				return 1;
			case 1:
				return 2;
			case 2:
				return 3;
			case 3:
				return 4;
			case 4:
				return 5;
			case 5:
				return 6;
			case 6:
				return 7;
			case 7:
				return 8;
			case 8:
				return 9;
			case 9:
				return 10;
			case 10:
				return 11;
			case 11:
				return 12;
			default:
				return 0;
			}
		}
	} 
