/*
 * Reads and writes a shared string table record. LoadEntries reads a header word and an entry
 * count from the record buffer, decodes each string as either plain text or an SstString with
 * formatting, then clears the buffer. SaveEntries reserves capacity, writes the header, then
 * writes each entry through a RecordWriter, splitting text and formatting where the writer moves
 * on to a new segment and recording an offset and a length per entry. GetSize runs a pending fill
 * step once, when NeedInfill is set, before returning m_iLength.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.ExcelCollection;
using MellaRio.Core.Collection.Biff;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core;
using System.Text;
using System.Collections.Generic;
using MellaRio.Core.Collection;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Net;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.Collections.Search;
using System.Collections;
using MellaRio.Core.Utilities;
using MellaRio.Core.Exceptions;
using System.Data;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.InnerAutofilter;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Interface;
using MellaRio.Core.Converter;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
[spr6229(TBIFFRecord.SST)]
internal partial class SharedStringTableRecord : BiffRecordBase
{
	[SpecialName]
	public uint GetHeaderWord()
	{
		return lwz;
	}

	[SpecialName]
	public void SetHeaderWord(uint value)
	{
		lwz = value;
	}

	[SpecialName]
	public uint GetEntryCount()
	{
		return lxa;
	}

	[SpecialName]
	public object[] GetEntries()
	{
		return lxb;
	}

	[SpecialName]
	public void SetEntries(object[] value)
	{
		// The entry count lxa is always taken from the new array's length, so the two stay in
		// step.
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("悩愢憤悦怨悤忆悢慤憢惦惢惈怰惨怦悈愤悦愄忰悄", 7));
		}
		lxb = value;
		lxa = (uint)lxb.Length;
	}

	[SpecialName]
	public int[] GetOffsets()
	{
		return lxc;
	}

	[SpecialName]
	public int[] GetLengths()
	{
		return lxd;
	}

	[SpecialName]
	public bool IsEnabled()
	{
		return lxe;
	}

	[SpecialName]
	public void SetEnabled(bool value)
	{
		lxe = value;
	}

	[SpecialName]
	public override bool SupportsRandomAccess()
	{
		return true;
	}

	public SharedStringTableRecord()
	{
		lxe = true;
	}

	public override void LoadEntries()
	{
		lwz = dsj.ReadUInt32(0);
		lxa = dsj.ReadUInt32(4);
		// Each entry needs at least 3 bytes after the 8-byte header, and widening to long keeps
		// the product from overflowing. For example, a count of 10 needs m_iLength of at least 38.
		if ((long)lxa * 3 > (long)m_iLength - 8)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("悪惬忄寂惀惌忔悈愬憀悈愔惠忀惆惊惌悐悄惀", 8));
		}
		lxb = new object[lxa];
		int offset = 8;
		int dataCount = dsl.Count;
		int position = 0;
		SstString prototype = new SstString(0);
		for (int index = 0; index < lxa; index++)
		{
			// Before each entry is decoded, at least 3 bytes must remain from the current offset.
			if (3 + offset > m_iLength)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("悪惬忄寂惀惌忔悈愬憀悈愔惠忀惆惊惌悐悄惀", 8));
			}
			int size;
			byte[] formatting;
			byte[] extended;
			string text = __n5feceb66ffc86f38d952786c(offset, (IList<int>)dsl, dataCount, ref position, out size, out formatting, out extended);
			object entry;
			// Only entries with formatting become SstString objects, so lxb mixes strings and
			// SstString objects, and SaveEntries and ReserveCapacity branch on that.
			if (formatting != null && formatting.Length > 0)
			{
				SstString richText = prototype.haq();
				richText.haf(text);
				richText.hac(formatting);
				entry = richText;
			}
			else
			{
				entry = text;
			}
			lxb[index] = entry;
			// The size reported for the entry moves the offset to the start of the next one.
			offset += size;
		}
		dsj.Clear();
	}

	public override void SaveEntries(ExcelVersion version)
	{
		dsl.Clear();
		ReserveCapacity();
		// On save, the header word is always reset to the entry count.
		this.lwz = this.lxa;
		dsj.WriteUInt32(0, this.lwz);
		dsj.WriteUInt32(4, this.lxa);
		this.m_iLength = 8;
		this.lxc = new int[this.lxa];
		this.lxd = new int[this.lxa];
		byte[] textBytes = null;
		byte[] formatting = null;
		RecordWriter writer = new RecordWriter(this, 4);
		for (int index = 0; index < this.lxa; index++)
		{
			object entry = this.lxb[index];
			SstString richText = entry as SstString;
			int formattingLength = 0;
			SstString.StringType stringType = SstString.StringType.Unicode;
			Encoding encoding = System.Text.Encoding.Unicode;
			string text;
			if (richText != null)
			{
				text = richText.hae();
				formattingLength = richText.hao();
				stringType = richText.hap();
			}
			else
			{
				text = (string)entry;
			}
			// When this check passes, bit 0 of the string type is cleared and UTF-8 is used. Bit 0
			// is the flag WriteString reads to decide whether chunks must have even length.
			if (BiffRecordBase2.__n5feceb66ffc86f38d952786c(text))
			{
				stringType = (SstString.StringType)(byte)((byte)stringType & 254);
				encoding = System.Text.Encoding.UTF8;
			}
			ushort charCount = (ushort)text.Length;
			int byteCount = encoding.GetByteCount(text);
			int requiredSize = byteCount + 3;
			EnsureBufferSize(ref textBytes, requiredSize);
			EnsureBufferSize(ref formatting, formattingLength);
			encoding.GetBytes(text, 0, charCount, textBytes, 0);
			if (formattingLength > 0)
			{
				richText.haf(formatting, 0, false);
			}
			// The stored offset has 4 added to the writer's position.
			this.lxc[index] = writer.xdn() + 4;
			this.lxd[index] = writer.xdp();
			if (writer.xdk() < 20)
			{
				writer.xdo();
			}
			writer.xdk(charCount);
			this.WriteString(writer, stringType, formattingLength, byteCount, textBytes);
			this.WriteFormatting(writer, formatting, formattingLength);
		}
		this.m_iLength = writer.xdl();
		this.dsm = writer.xdt();
		writer.Dispose();
		writer = null;
	}

	private void WriteString(RecordWriter writer, SstString.StringType stringType, int formattingLength, int byteCount, byte[] bytes)
	{
		int written = 0;
		do
		{
			writer.xdk((byte)stringType);
			if (written == 0 && formattingLength > 0)
			{
				writer.xdk((ushort)(formattingLength / 4));
			}
			int chunk;
			if (((byte)stringType & 1) != 0)
			{
				// With bit 0 set, the chunk is rounded down to an even byte count so a two-byte
				// character is never split. For example, an available 7 gives 6.
				chunk = System.Math.Min(writer.xdk(), byteCount - written) / 2 * 2;
			}
			else
			{
				chunk = System.Math.Min(writer.xdk(), byteCount - written);
			}
			writer.xdk(bytes, written, chunk);
			written += chunk;
			if (written < byteCount)
			{
				writer.xdo();
			}
			// Later segments get a bare type byte that keeps only bit 0. The formatting count is
			// written only before the first chunk (written == 0).
			if (((byte)stringType & 1) == 0)
			{
				stringType = SstString.StringType.NonUnicode;
			}
			else
			{
				stringType = SstString.StringType.Unicode;
			}
		}
		while (written < byteCount);
	}

	private void WriteFormatting(RecordWriter writer, byte[] formatting, int length)
	{
		if (length <= 0)
		{
			return;
		}
		int written = 0;
		while (written < length)
		{
			// Chunks are rounded down to whole 4-byte units. For example, 10 available bytes give
			// 8.
			int chunk = System.Math.Min(writer.xdk(), length - written) / 4 * 4;
			writer.xdk(formatting, written, chunk);
			writer.xdm();
			written += chunk;
			if (written < length)
			{
				writer.xdo();
			}
		}
	}

	private void ReserveCapacity()
	{
		// The estimate allows 2 bytes per character plus 3 per entry, plus 4 bytes per run and 2
		// more when runs exist. It then adds 0.1% and 8 header bytes. For example, one plain "abc"
		// gives 9, then 9 + 0 + 8 = 17.
		int estimatedSize = 0;
		for (int index = 0; index < lxa; index++)
		{
			object entry = lxb[index];
			SstString richText = entry as SstString;
			string text;
			if (richText != null)
			{
				text = richText.hae();
				int runCount = richText.haj();
				if (runCount > 0)
				{
					estimatedSize += richText.haj() * 4 + 2;
				}
			}
			else
			{
				text = (string)entry;
			}
			estimatedSize += text.Length * 2 + 3;
		}
		estimatedSize += estimatedSize / 1000;
		dsj.EnsureCapacity(8 + estimatedSize);
	}

	public static void EnsureBufferSize(ref byte[] buffer, int size)
	{
		// The buffer only ever grows and is reused across entries, so bytes past the current entry
		// may be left from earlier ones. Callers therefore pass explicit lengths.
		int currentSize = buffer == null ? 0 : buffer.Length;
		if (currentSize < size)
		{
			buffer = new byte[size];
		}
	}

	public override int GetSize(ExcelVersion version)
	{
		if (NeedInfill)
		{
			__n5feceb66ffc86f38d952786c(version);
			NeedInfill = false;
		}
		return m_iLength;
	}
}
