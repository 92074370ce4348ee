/*
 * Reads and writes a fixed-layout binary record: a 32-bit signature followed by sixteen 16-bit
 * fields. The constructor pulls each field from a BinaryDataReader, and Serialize writes the same
 * fields to a PrimitiveWriter in the same order, so a record read and then serialized reproduces
 * its input field for field. ToMemoryStream wraps Serialize to produce the record as a standalone
 * in-memory stream.
 */
using System;
using System.IO;

internal class BinaryRecord2 {
	/// <summary>
	/// Only 65536 is accepted here; the constructor throws before reading any other field when the
	/// stored value differs.
	/// </summary>
	internal uint Signature;
	internal short ValueA;
	internal short ValueB;
	internal short ValueC;
	/// <summary>
	/// ValueD and ValueP are the only unsigned 16-bit fields; every other Value field is a signed
	/// short.
	/// </summary>
	internal ushort ValueD;
	internal short ValueE;
	internal short ValueF;
	internal short ValueG;
	internal short ValueH;
	internal short ValueI;
	internal short ValueJ;
	internal short ValueK;
	internal short ValueL;
	internal short ValueM;
	internal short ValueN;
	internal short ValueO;
	internal ushort ValueP;

	/// <summary>
	/// Consumes the record from the reader's current position, so the caller must have positioned
	/// the reader at the record's start.
	/// </summary>
	internal BinaryRecord2(BinaryDataReader reader) {
		Signature = reader.ReadUInt32();
		if (Signature != 65536u) {
			throw new NotSupportedException(
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		// The read order here must match the write order in Serialize field for field, or a round
		// trip would swap values.
		ValueA = reader.ReadInt16();
		ValueB = reader.ReadInt16();
		ValueC = reader.ReadInt16();
		ValueD = reader.ReadUInt16();
		ValueE = reader.ReadInt16();
		ValueF = reader.ReadInt16();
		ValueG = reader.ReadInt16();
		ValueH = reader.ReadInt16();
		ValueI = reader.ReadInt16();
		ValueJ = reader.ReadInt16();
		ValueK = reader.ReadInt16();
		ValueL = reader.ReadInt16();
		ValueM = reader.ReadInt16();
		ValueN = reader.ReadInt16();
		ValueO = reader.ReadInt16();
		ValueP = reader.ReadUInt16();
	}

	internal void Serialize(PrimitiveWriter writer) {
		writer.WriteUInt32(Signature);
		writer.WriteInt16(ValueA);
		writer.WriteInt16(ValueB);
		writer.WriteInt16(ValueC);
		writer.WriteUInt16(ValueD);
		writer.WriteInt16(ValueE);
		writer.WriteInt16(ValueF);
		writer.WriteInt16(ValueG);
		writer.WriteInt16(ValueH);
		writer.WriteInt16(ValueI);
		writer.WriteInt16(ValueJ);
		writer.WriteInt16(ValueK);
		writer.WriteInt16(ValueL);
		writer.WriteInt16(ValueM);
		writer.WriteInt16(ValueN);
		writer.WriteInt16(ValueO);
		writer.WriteUInt16(ValueP);
	}

	/// <summary>
	/// Flushes the writer before returning so that every buffered field has reached the stream; the
	/// caller owns the returned stream.
	/// </summary>
	internal MemoryStream ToMemoryStream() {
		MemoryStream stream = new MemoryStream();
		PrimitiveWriter writer = new PrimitiveWriter(stream);
		Serialize(writer);
		writer.Flush();
		return stream;
	}
}
