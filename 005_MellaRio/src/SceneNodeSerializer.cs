/*
 * Writes a collection of child nodes to a PacketWriter as a sequence of packets. WriteChildren
 * first calls fuc().avqz() on every child. It then writes each child that fui() does not skip:
 * groups go through WriteGroup recursively, fuk() nodes through WriteEntry, and the rest through
 * WriteNode. Only the first written child gets first set, which adds an extra offset to its
 * packet. WriteNode can follow a packet with kind-specific label or resource data, and
 * WriteChildren ends with an optional trailing byte block.
 */
using System;
using System.Collections;

internal class SceneNodeSerializer
{
	internal SceneNodeSerializer(WorkbookContext2 context, SheetModel sheetModel, ChildCollection children, PacketWriter writer)
	{
		this.context = context;
		this.sheetModel = sheetModel;
		this.children = children;
		this.writer = writer;
		// WriteNode passes this list to the packet builder, and WriteGroup removes its last entry
		// when a group's items are done; RemoveAt throws if the list is empty.
		this.groupStack = new System.Collections.ArrayList();
		// resources stays null unless lix() has entries; the Clip case of WriteNodeKind is its
		// only user.
		if (sheetModel.lix().Count != 0)
		{
			this.resources = new ResourceIndex(context, sheetModel.liw(), sheetModel.lix(), writer);
		}
	}

	internal void WriteChildren()
	{
		// A child skipped by fui() reaches continue before first is cleared, so the flag passes to
		// the next child that is written.
		bool first = true;
		// This first pass touches every child, including ones skipped later, before any packet is
		// written.
		IEnumerator enumerator = this.children.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((IShapeNode)enumerator.Current).fuc().avqz();
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		IEnumerator enumerator2 = this.children.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				IShapeNode node = (IShapeNode)enumerator2.Current;
				if (node.fui())
				{
					continue;
				}
				if (node.fue())
				{
					this.WriteGroup((GroupNode)node, first);
				}
				else
				{
					if (!node.fuk())
					{
						this.WriteNode(node, first);
					}
					else
					{
						this.WriteEntry(node, first);
					}
				}
				first = false;
			}
		}
		finally
		{
			IDisposable disposable = enumerator2 as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// The trailing block is written only when both nuy() and its acix bytes are non-null.
		if (this.children.vet().nuy() != null)
		{
			byte[] data = this.children.vet().nuy().acix;
			if (data != null)
			{
				// Up to 8224 bytes are written inline as 236, then the length, then the bytes.
				if (data.Length <= 8224)
				{
					this.writer.aawh((ushort)236);
					this.writer.aawh((ushort)data.Length);
					this.writer.aawh(data);
				}
				else
				{
					// Larger blocks are cut into 8224-byte chunks with the remainder last; for
					// example, 20000 bytes gives 8224, 8224 and 3552, and exactly 16448 gives two
					// chunks of 8224.
					int offset = 0;
					int count = data.Length - offset;
					PacketBuilder builder = new PacketBuilder();
					while (count > 8224)
					{
						builder.ouo(data, offset, 8224);
						builder.ouo(this.writer);
						offset += 8224;
						count = data.Length - offset;
					}
					builder.ouo(data, offset, count);
					builder.ouo(this.writer);
				}
			}
		}
	}

	internal void WriteGroup(GroupNode group, bool first)
	{
		this.WriteNode(group, first);
		// Only the group node itself can carry first; its items are always written with first
		// false.
		first = false;
		IShapeNode[] items = group.akyz();
		for (int i = 0; i < items.Length; i++)
		{
			IShapeNode item = items[i];
			if (item.fue())
			{
				this.WriteGroup((GroupNode)item, first);
			}
			else
			{
				this.WriteNode(item, first);
			}
		}
		this.groupStack.RemoveAt(this.groupStack.Count - 1);
	}

	internal void WriteEntry(IShapeNode node, bool first)
	{
		PacketBuilder builder = new PacketBuilder();
		int offset = 0;
		// Only the first packet of this node gets the offset; it is reset to 0 after each packet.
		if (first)
		{
			offset = builder.ouo(this.children, node);
		}
		NodeComponent component = (NodeComponent)node;
		if (component.acld() is ElementNode)
		{
			ElementNode element = (ElementNode)component.acld();
			ushort row = element.afth();
			int start = element.afti().adfh;
			ChunkWriter chunkWriter = new ChunkWriter();
			int index = node.ftz();
			// Walks columns adfh..adfi of row afth, one packet per span. A span is one column
			// unless a range containing (row, start) extends it to that range's last column,
			// capped at the element's last column. For example, with columns 2..6 and a range over
			// columns 3..4, the spans are [2,3), [3,5), [5,6) and [6,7).
			while (start <= element.afti().adfi)
			{
				int end = start + 1;
				ChangeNotifier ranges = this.sheetModel.lhr().afsa();
				for (int i = 0; i < ranges.Count; i++)
				{
					Bounds2 range = ranges.lqi(i);
					if (row < range.adff || row > range.adfg || start < range.adfh || start > range.adfi)
					{
						continue;
					}
					if (range.adfi <= element.afti().adfi)
					{
						end = range.adfi + 1;
					}
					else
					{
						end = element.afti().adfi + 1;
					}
					break;
				}
				// The counter is raised once per packet, and index grows from ftz() in step with
				// it.
				RefCounter counter = component.fuc().avqw();
				counter.anik(counter.anij() + 1);
				builder.ouo(node, offset, row, start, end);
				builder.ouo(this.writer);
				chunkWriter.aqut(node, index++);
				chunkWriter.aqut(this.writer);
				offset = 0;
				// Writing stops after a span starting at column 255, even if more columns remain.
				if (start == 255)
				{
					return;
				}
				start = end;
			}
		}
		else if (component.acld() is NodeCollection)
		{
			string text = component.fub().lku();
			int value = 0;
			int kind = 0;
			// The text is converted into a value and a kind byte, which are written in one packet.
			DateConverter.auab(text, out value, out kind);
			builder.ouo(node, offset, value, (byte)kind);
			builder.ouo(this.writer);
			ChunkWriter chunkWriter = new ChunkWriter();
			chunkWriter.aqut(node, node.ftz());
			chunkWriter.aqut(this.writer);
		}
		else if (component.acld() is GridSnapshot)
		{
			GridSnapshot grid = (GridSnapshot)component.acld();
			byte column = (byte)(grid.ColLeft + 1);
			ChunkWriter chunkWriter = new ChunkWriter();
			int index = node.ftz();
			RecordTable table = grid.gcd();
			for (int i = 0; i < table.Count(); i++)
			{
				// With n records, rows run from OriginX-1-n upward; for example, OriginX 10 and n
				// 3 gives rows 6, 7 and 8, all in the single column ColLeft+1.
				ushort row = (ushort)(grid.OriginX - 1 - (table.Count() - i));
				RefCounter counter = component.fuc().avqw();
				counter.anik(counter.anij() + 1);
				builder.ouo(node, offset, row, column, (byte)(column + 1));
				builder.ouo(this.writer);
				chunkWriter.aqut(node, index++);
				chunkWriter.aqut(this.writer);
				offset = 0;
				// column never changes inside the loop, so column 255 writes just one packet.
				if (column == 255)
				{
					return;
				}
			}
		}
	}

	internal void WriteNode(IShapeNode node, bool first)
	{
		PacketBuilder builder = new PacketBuilder();
		int offset = 0;
		if (first)
		{
			offset = builder.ouo(this.children, node);
		}
		builder.ouo(node, offset, this.groupStack);
		builder.ouo(this.writer);
		ChunkWriter chunkWriter = new ChunkWriter();
		chunkWriter.aqut(node);
		chunkWriter.aqut(this.writer);
		// Extra data follows only when ftk() holds or the node is a Clip.
		if (node.ftk() || node.fuu() == NodeKind.Clip)
		{
			this.WriteNodeKind(node);
		}
	}

	internal void WriteNodeKind(IShapeNode node)
	{
		// Formula labels come from akzc().taj(), the other listed kinds use fxh(), and unlisted
		// kinds write nothing.
		switch (node.fuu())
		{
		case NodeKind.Text:
			this.WriteLabel(node, ((TextNode)node).fxh());
			return;
		case NodeKind.Light:
			this.WriteLabel(node, ((LightNode)node).fxh());
			return;
		case NodeKind.Link:
			this.WriteLabel(node, ((GroupLink)node).fxh());
			return;
		case NodeKind.Clip:
			this.resources.afng(((ClipNode)node).alld());
			return;
		case NodeKind.Border:
			this.WriteLabel(node, ((BorderNode)node).fxh());
			return;
		case NodeKind.Icon:
			this.WriteLabel(node, ((IconNode)node).fxh());
			return;
		case NodeKind.Mask:
			this.WriteLabel(node, ((MaskNode)node).fxh());
			return;
		case NodeKind.Panel:
			this.WriteLabel(node, ((PanelNode)node).fxh());
			return;
		case NodeKind.Shape:
			this.WriteLabel(node, ((ShapeNode)node).fxh());
			return;
		case NodeKind.Frame:
			this.WriteLabel(node, ((FrameNode)node).fxh());
			return;
		case NodeKind.Formula:
			this.WriteLabel(node, ((FormulaCell)node).akzc().taj());
			return;
		case NodeKind.Effect:
			this.WriteLabel(node, ((EffectNode)node).fxh());
			return;
		default:
			return;
		}
	}

	internal void WriteLabel(IShapeNode node, LabelInfo label)
	{
		PacketBuilder builder = new PacketBuilder();
		// An argument-less packet always precedes the label data.
		builder.ouo();
		builder.ouo(this.writer);
		LabelResolver resolver = new LabelResolver();
		// length is 0 when vdz() is null, and longer strings wrap modulo 65536 in the ushort cast.
		ushort length = 0;
		if (label.vdz() != null)
		{
			length = (ushort)label.vdz().Length;
		}
		int index = label.vee();
		System.Collections.ArrayList entries = resolver.aghr(node, label, index, length);
		resolver.__n5feceb66ffc86f38d952786c(this.writer);
		// String data and the resolved entries are written only for a non-zero length.
		if (length != 0)
		{
			StringWriter stringWriter = new StringWriter();
			stringWriter.aolo(label.vdz(), this.writer);
			stringWriter.__n5feceb66ffc86f38d952786c(this.writer);
			stringWriter.aolo(entries);
			stringWriter.__n5feceb66ffc86f38d952786c(this.writer);
		}
	}

	private WorkbookContext2 context;

	private SheetModel sheetModel;

	private ChildCollection children;

	private PacketWriter writer;

	private ResourceIndex resources;

	private System.Collections.ArrayList groupStack;
}
