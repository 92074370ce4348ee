/*
 * Gathers one drawing's header, client data and options, and computes the sizes and bytes of its
 * leading records. WriteRecord lays out nested record headers into a caller's buffer and ends with
 * the value from ChunkSize. SaveToStream and Prepare run the same header step, and only
 * SaveToStream writes to a stream.
 */
using System;
using System.Collections;
using System.IO;

internal class EscherShapeWriter
{
	private ShapeHeader header;

	private ClientData clientData;

	private ShapeAnchorFactory owner;

	private ItemList2 shapes;

	private ShapeOptions options;

	internal EscherShapeWriter(ItemList2 shapes, ShapeAnchorFactory owner, int id)
	{
		this.owner = owner;
		this.shapes = shapes;
		header = new ShapeHeader(id);
	}

	internal EscherShapeWriter(ItemList2 shapes, ShapeAnchorFactory owner, int id, int count)
	{
		this.owner = owner;
		this.shapes = shapes;
		header = new ShapeHeader(id, count);
	}

	internal ShapeAnchorFactory Owner()
	{
		return owner;
	}

	internal Workbook2 Shapes()
	{
		return shapes.vze();
	}

	internal int SaveToStream(DrawingShape shape, Stream stream)
	{
		Header().wck(Owner(), 1);
		shape.Commands().awyf().aomv(Header().wcn());
		if (stream != null)
		{
			return owner.aqml(stream);
		}
		return 0;
	}

	internal void Prepare(DrawingShape shape)
	{
		Header().wck(Owner(), 1);
		shape.Commands().awyf().aomv(Header().wcn());
	}

	internal ShapeHeader Header()
	{
		return header;
	}

	internal ClientData ClientData()
	{
		if (clientData == null)
		{
			clientData = new ClientData();
		}
		return clientData;
	}

	/// <summary>
	/// Starts at 48 and adds each plain shape's padded size. Each nested item adds 90, multiplied
	/// by the cell or summary count for embedded ranges. For example, one shape padded to 100 plus
	/// an embedded range of 3 cells gives 48 + 100 + 270 = 418.
	/// </summary>
	internal uint TotalSize()
	{
		long num = 48L;
		foreach (DrawingShape item in shapes)
		{
			if (!item.IsNested())
			{
				num += item.GetPaddedSize();
				continue;
			}
			if (item.GetAlignment() != NodeKind.Embedded)
			{
				num += 90L;
				continue;
			}
			object obj = ((CellRecord)(object)item).adkn();
			if (obj is SheetRangeModel)
			{
				num += ((SheetRangeModel)obj).CellCount() * 90;
				continue;
			}
			if (obj is CellRecord14)
			{
				CellRecord14 cellRecord = (CellRecord14)obj;
				num += cellRecord.Summaries().aqtq() * 90;
				continue;
			}
			num += 90L;
		}
		return (uint)num;
	}

	internal int ByteSize()
	{
		// The two 8s are record headers added on top of the header's own size; client data counts
		// only once it has been created.
		int num = Header().wcm() + 8 + 8;
		if (clientData != null)
		{
			num += clientData.odb();
		}
		return num;
	}

	internal ShapeOptions Options()
	{
		if (options == null)
		{
			options = new ShapeOptions();
		}
		return options;
	}

	internal ShapeOptions PeekOptions()
	{
		return options;
	}

	/// <summary>
	/// The matching block's position sets the size: a match at index 2 gives 3072, and no match
	/// falls back to 1024.
	/// </summary>
	internal int ChunkSize()
	{
		ArrayList arrayList = owner.aqmp().atcb();
		for (int i = 0; i < arrayList.Count; i++)
		{
			BlockEntry2 blockEntry = (BlockEntry2)arrayList[i];
			if (blockEntry.luk == Header().wck())
			{
				return (i + 1) * 1024;
			}
		}
		return 1024;
	}

	internal int PayloadSize()
	{
		return owner.aqml((int)Header().wck());
	}

	/// <summary>
	/// Each record starts with an 8-byte header: version and instance in the first two bytes, type
	/// in the next two, and length in the last four. Bytes not written here keep what the buffer
	/// held, so the buffer is expected to be zeroed.
	/// </summary>
	internal int WriteRecord(byte[] buffer, int offset, int containerSize, int groupSize)
	{
		buffer[offset] = 15;
		buffer[offset + 2] = 2;
		buffer[offset + 3] = 240;
		Array.Copy(BitConverter.GetBytes(containerSize), 0, buffer, offset + 4, 4);
		offset += 8;
		ushort value = 0;
		// The id goes in the upper 12 bits, leaving the low version bits zero.
		value = (ushort)(value | (Header().wck() << 4));
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 2);
		buffer[offset + 2] = 8;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 8;
		offset += 8;
		Array.Copy(BitConverter.GetBytes(Header().wcl()), 0, buffer, offset, 4);
		Array.Copy(BitConverter.GetBytes(Header().wcn()), 0, buffer, offset + 4, 4);
		offset += 8;
		buffer[offset] = 15;
		buffer[offset + 2] = 3;
		buffer[offset + 3] = 240;
		Array.Copy(BitConverter.GetBytes(groupSize), 0, buffer, offset + 4, 4);
		offset += 8;
		buffer[offset] = 15;
		buffer[offset + 2] = 4;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 40;
		offset += 8;
		buffer[offset] = 1;
		buffer[offset + 2] = 9;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 16;
		// Skips this header and its 16-byte body, which stays as the buffer had it.
		offset += 24;
		buffer[offset] = 2;
		buffer[offset + 2] = 10;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 8;
		offset += 8;
		Array.Copy(BitConverter.GetBytes(ChunkSize()), 0, buffer, offset, 4);
		buffer[offset + 4] = 5;
		offset += 8;
		return offset;
	}
}
