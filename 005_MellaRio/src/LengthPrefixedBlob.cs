/*
 * Builds a type 249 record whose body is a 4-byte header followed by raw bytes, taken from either
 * a formula value or a column descriptor. The header holds the byte-array length and then a count
 * from a second member.
 */
using System;

#nullable disable
internal class LengthPrefixedBlob : PacketBase
{
	internal LengthPrefixedBlob(FormulaValue2 value)
	{
		this.eos((short) 249);
		// With no bytes, the body is only the header. For example, 10 bytes give a body length of
		// 14.
		if (value.ahrw == null)
			this.eoo((short) 4);
		else
			this.eoo((short) (value.ahrw.Length + 4));
		this.eok = new byte[(int) this.eon()];
		if (value.ahrw != null)
			Array.Copy((Array) BitConverter.GetBytes((ushort) value.ahrw.Length), 0, (Array) this.eok, 0, 2);
		// If the second member is null, the count slot keeps its zero from array creation.
		if (value.ahrx != null)
			Array.Copy((Array) BitConverter.GetBytes((ushort) value.ahrx.Count), 0, (Array) this.eok, 2, 2);
		if (value.ahrw == null)
			return;
		Array.Copy((Array) value.ahrw, 0, (Array) this.eok, 4, value.ahrw.Length);
	}

	/// <summary>
	/// Same layout, built from the column's byte array and collection.
	/// </summary>
	internal LengthPrefixedBlob(ColumnDescriptor column)
	{
		this.eos((short) 249);
		if (column.antf == null)
			this.eoo((short) 4);
		else
			this.eoo((short) (column.antf.Length + 4));
		this.eok = new byte[(int) this.eon()];
		if (column.antf != null)
			Array.Copy((Array) BitConverter.GetBytes((ushort) column.antf.Length), 0, (Array) this.eok, 0, 2);
		if (column.antg != null)
			Array.Copy((Array) BitConverter.GetBytes((ushort) column.antg.Count), 0, (Array) this.eok, 2, 2);
		if (column.antf == null)
			return;
		Array.Copy((Array) column.antf, 0, (Array) this.eok, 4, column.antf.Length);
	}
}
