/*
 * Serializes series groups, their data points, entry nodes, source nodes and text packets into a
 * PacketWriter as a stream of typed records. CollectItems drives the main pass: it writes every
 * ColorGroup with its formatting, then the entry nodes merged by order, then the primary and
 * secondary source nodes, and finally a trailer whose stream position is kept on the descriptor.
 * The Wrapper list it returns is built so that each item's index matches the position written into
 * that item's status record. WriteInventory is a separate pass that writes the visible text
 * packets. Codes 4147 and 4148 are written as matching pairs around nested records, sometimes
 * opened in one method and closed in another.
 */
using System;
using System.Collections;

internal partial class ChartSeriesWriter
{
	/// <summary>
	/// Every method appends here, so the order of calls is the order of the output.
	/// </summary>
	private PacketWriter writer;

	private FormulaContext context;

	/// <summary>
	/// Source of the groups and effect settings; CollectItems also stores the trailer back on it.
	/// </summary>
	private ElementDescriptor descriptor;

	/// <summary>
	/// Passed through to the PropertyWriter calls; not read otherwise.
	/// </summary>
	private int sheetIndex;

	/// <summary>
	/// Captured once and used by WriteElement and WriteHeader; other writers ask the context again
	/// or use RecordVersion.Default.
	/// </summary>
	private RecordVersion version;

	internal ChartSeriesWriter(PacketWriter writer, FormulaContext context, int sheetIndex, ElementDescriptor descriptor)
	{
		this.writer = writer;
		this.context = context;
		this.descriptor = descriptor;
		this.sheetIndex = sheetIndex;
		this.version = context.GetVersion();
	}

	/// <summary>
	/// A null element writes nothing. Otherwise the list record is written first, followed by
	/// whatever WriteResponse adds; the returned response is not used here.
	/// </summary>
	private void WriteElement(ChartElement element)
	{
		if (element == null)
		{
			return;
		}
		ItemList list = new ItemList(this.version, this.context.GetCharset());
		list.Set(element);
		list.Write(this.writer);
		this.WriteResponse(list);
	}

	/// <summary>
	/// Writes the follow-up record for a list that was already written. A data reader takes
	/// precedence over plain data; with neither, nothing is written and null is returned.
	/// </summary>
	private Response WriteResponse(ItemList list)
	{
		if (list == null)
		{
			return null;
		}
		Response response = null;
		if (list.GetData().HasReader())
		{
			Reader reader = list.GetData().GetReader();
			response = new Response();
			response.SetReader(reader);
			((BiffRecord)response).Write(this.writer);
			Sink sink = null;
			// A sink is looked up only for picture fills. When one exists, its content is
			// bracketed by its own 4147/4148 pair right after the response record.
			if (reader.GetFillKind() == FillKind.Picture)
			{
				sink = reader.GetFormat().GetSink();
			}
			if (sink != null)
			{
				this.writer.Write(4147);
				Flusher flusher = new Flusher(sink);
				flusher.Write(this.writer);
				this.writer.Write(4148);
			}
		}
		else if (list.HasData())
		{
			// Reached only when the data has no reader.
			response = new Response();
			response.SetData(list.GetData());
			((BiffRecord)response).Write(this.writer);
		}
		return response;
	}

	/// <summary>
	/// A style object's index overrides the index argument. With no style and an index of -1, no
	/// record is written at all.
	/// </summary>
	private void WriteStyle(CellStyle2 style, int index, int count, ArrayList runs)
	{
		if (style != null)
		{
			index = style.GetIndex();
		}
		else if (index == -1)
		{
			return;
		}
		if (runs != null)
		{
			if (runs.Count > 0)
			{
				EntryBuilder builder = new EntryBuilder();
				// A result other than -1 replaces the whole run encoding with a single index
				// record. On -1, the base index is written first, followed by the builder's own
				// output.
				int result = builder.Build(count, index, runs);
				if (result != -1)
				{
					IndexRecord resultRecord = new IndexRecord(result);
					resultRecord.Write(this.writer);
					return;
				}
				IndexRecord record = new IndexRecord(index);
				record.Write(this.writer);
				builder.Write(this.writer);
				return;
			}
		}
		// Reached when runs is null or empty, as for effects and packets without formatted text.
		IndexRecord indexRecord = new IndexRecord(index);
		indexRecord.Write(this.writer);
	}

	/// <summary>
	/// The first loop puts one kind-0 wrapper per group at indices 0 to Count-1. The entry nodes
	/// inserted next therefore start at index Count, which InsertEntries and WriteEntries both rely
	/// on.
	/// </summary>
	internal ArrayList CollectItems()
	{
		ArrayList items = new ArrayList();
		for (int i = 0; i < this.descriptor.Groups().Count; i++)
		{
			this.WriteGroup(this.descriptor.Groups().Get(i), i);
			items.Add(new Wrapper(this.descriptor.Groups().Get(i), 0));
		}
		for (int k = 0; k < this.descriptor.Groups().Count; k++)
		{
			ColorGroup group = this.descriptor.Groups().Get(k);
			if (group.GetEntries() != null)
			{
				if (group.GetEntries().Count > 0)
				{
					this.InsertEntries(group, k, items, this.descriptor.Groups().Count);
				}
			}
		}
		// Must follow every InsertEntries call, because each entry's status record takes its final
		// index in items.
		this.WriteEntries(items, this.descriptor.Groups().Count);
		// Source nodes are appended after the entries. WriteObject passes items.Count as the
		// position before adding the wrapper, so each position again equals the wrapper's index.
		for (int j = 0; j < this.descriptor.Groups().Count; j++)
		{
			ColorGroup group2 = this.descriptor.Groups().Get(j);
			this.WriteObject(group2.GetPrimarySource(), j, items);
			this.WriteObject(group2.GetSecondarySource(), j, items);
		}
		TrailerRecord trailer = new TrailerRecord(this.descriptor);
		// The position is taken before the trailer is written, so it marks where the trailer
		// starts.
		trailer.Position = this.writer.GetPosition();
		trailer.Write(this.writer);
		this.descriptor.SetTrailer(trailer);
		return items;
	}

	/// <summary>
	/// Null and hidden sources write nothing. A source writes at most two nodes, one primary and
	/// one secondary, and each node is followed by a kind-2 wrapper carrying that flag.
	/// </summary>
	internal void WriteObject(NodeSource source, int index, ArrayList items)
	{
		if (source == null)
		{
			return;
		}
		if (source.GetKind() == ValueKind2.Hidden)
		{
			return;
		}
		// With layout 0, one node is written per reader that is present. The kind is switched
		// temporarily so each write sees Primary or Secondary, then restored to its previous
		// value.
		if (source.GetLayout() == 0)
		{
			ValueKind2 kind = source.GetKind();
			if (source.GetPrimaryReader() != null)
			{
				source.SetKind(ValueKind2.Primary);
				this.WriteNode(source, this.context.GetCharset(), index, source.GetPrimaryReader(), items.Count);
				this.AddWrapper(source, 2, true, items);
			}
			if (source.GetSecondaryReader() != null)
			{
				source.SetKind(ValueKind2.Secondary);
				this.WriteNode(source, this.context.GetCharset(), index, source.GetSecondaryReader(), items.Count);
				this.AddWrapper(source, 2, false, items);
			}
			source.SetKind(kind);
			return;
		}
		// A source with a fixed kind writes a single node, flagged primary only when its kind is
		// Primary.
		if (source.GetKind() != ValueKind2.None)
		{
			this.WriteNode(source, this.context.GetCharset(), index, null, items.Count);
			this.AddWrapper(source, 2, source.GetKind() == ValueKind2.Primary, items);
			return;
		}
		// A None source is written twice, first as Primary and then as Secondary, and then set
		// back to None.
		source.SetKind(ValueKind2.Primary);
		this.WriteNode(source, this.context.GetCharset(), index, null, items.Count);
		this.AddWrapper(source, 2, true, items);
		source.SetKind(ValueKind2.Secondary);
		this.WriteNode(source, this.context.GetCharset(), index, null, items.Count);
		this.AddWrapper(source, 2, false, items);
		source.SetKind(ValueKind2.None);
	}

	/// <summary>
	/// Writes one complete node block: a header, an outer 4147, four property records, a status
	/// carrying position, an inner 4147/4148 group of default records, the count and the object
	/// record, then the outer 4148. Every version argument here is RecordVersion.Default.
	/// </summary>
	internal void WriteNode(NodeSource source, CharsetInfo charset, int index, BinaryRecordReader reader, int position)
	{
		HeaderWriter header = new HeaderWriter(RecordVersion.Default);
		header.Set(source);
		header.Write(this.writer);
		this.writer.Write(4147);
		for (int i = 0; i < 4; i++)
		{
			PropertyWriter property = new PropertyWriter();
			// When a reader is supplied, it replaces the default record at slot 1; slots 0, 2 and
			// 3 stay default.
			if (i == 1 && reader != null)
			{
				property.WriteFrom((byte)1, reader, this.sheetIndex, this.writer, 0);
			}
			else
			{
				property.SetIndex(i);
				((BiffRecord)property).Write(this.writer);
			}
		}
		StatusWriter status = new StatusWriter();
		status.Set(position);
		status.Write(this.writer);
		this.writer.Write(4147);
		Terminator terminator = new Terminator();
		terminator.Write(this.writer);
		FieldWriter field = new FieldWriter(RecordVersion.Default, charset);
		// An empty source leaves the field record at its default contents.
		if (!source.IsEmpty())
		{
			field.Set((ContainerNode)source, false);
		}
		field.Write(this.writer);
		ItemList list = new ItemList(RecordVersion.Default, charset);
		list.Write(this.writer);
		TokenRecord token = new TokenRecord();
		token.Write(this.writer);
		Marker marker = new Marker(RecordVersion.Default, charset);
		marker.Write(this.writer);
		this.writer.Write(4148);
		CountWriter count = new CountWriter();
		// The count is one-based: group 0 is written as 1. It is truncated to 16 bits.
		count.Set((ushort)(index + 1));
		count.Write(this.writer);
		ObjectWriter objectWriter = new ObjectWriter();
		objectWriter.Set(source);
		objectWriter.Write(this.writer);
		this.writer.Write(4148);
	}

	private void AddWrapper(object item, byte kind, bool primary, ArrayList items)
	{
		Wrapper wrapper = new Wrapper(item, kind);
		wrapper.IsPrimary = primary;
		items.Add(wrapper);
	}

	private void WriteGroup(ColorGroup group, int index)
	{
		// Opens a 4147 that WriteProperty does not close until its final 4148, so these two calls
		// must stay paired.
		this.WriteHeader(group);
		this.writer.Write(4147);
		PropertyWriter property = new PropertyWriter();
		property.WriteDefaults(this.descriptor, group, this.context, this.sheetIndex, this.writer);
		this.WriteProperty(group, index, group.GetIndex(), group.GetArrowType());
	}

	private void WriteHeader(ColorGroup group)
	{
		HeaderWriter header = new HeaderWriter(this.version);
		header.Set(group, group.GetArrowType());
		header.Write(this.writer);
	}

	/// <summary>
	/// For each group, writes point packets that are visible or auto, with the point index as
	/// order, and the group packet when it is visible, with order 65535. The second loop numbers
	/// node labels from the group count upward.
	/// </summary>
	internal void WriteInventory(ElementDescriptor element)
	{
		for (int i = 0; i < element.Groups().Count; i++)
		{
			ColorGroup group = element.Groups().Get(i);
			if (group.GetLocator() != null)
			{
				for (int j = 0; j < group.GetItems().Count(); j++)
				{
					SeriesEntry entry = group.GetItems().Get(j);
					if (entry.GetPacket() != null && (entry.GetPacket().IsVisible() || entry.GetPacket().IsAuto()))
					{
						this.WritePacket(entry.GetPacket(), i, entry.Index);
					}
				}
			}
			if (group.GetPacket() != null)
			{
				if (group.GetPacket().IsVisible())
				{
					this.WritePacket(group.GetPacket(), i, 65535);
				}
			}
		}
		int position = element.Groups().Count;
		for (int k = 0; k < element.Groups().Count; k++)
		{
			ColorGroup group2 = element.Groups().Get(k);
			if (group2.GetEntries() != null && group2.GetNodes().Count != 0)
			{
				for (int l = 0; l < group2.GetNodes().Count; l++)
				{
					Node node = group2.GetNodes().Get(l);
					if (node.GetLabel() != null)
					{
						this.WritePacket(node.GetLabelPacket(), position, 65535);
					}
					// Incremented for every node, whether or not it has a label, so a node's
					// number does not depend on which earlier nodes have labels.
					position++;
				}
			}
		}
	}

	/// <summary>
	/// Writes a group's format block. The data format record is followed by a 4147 that is closed
	/// before the point formats, and the block ends with the 4148 that matches WriteGroup's open.
	/// </summary>
	internal void WriteProperty(ColorGroup group, int index, int order, ArrowType arrowType)
	{
		bool enabled;
		// The enabled flag is read from the options only when a picture exists; otherwise false is
		// written.
		if (group.GetPicture() != null)
		{
			enabled = group.GetOptions().Enabled;
		}
		else
		{
			enabled = false;
		}
		this.WriteDataFormat(65535, index, order, enabled);
		this.writer.Write(4147);
		Terminator terminator = new Terminator();
		if (BoundsHelper.HasFrame(group.GetArrowType()))
		{
			terminator.Set(group.GetFrame());
		}
		terminator.Write(this.writer);
		// When custom is true, a field, list and marker record are each written even if the group
		// and its style supply no content, leaving that record at its default. It is set by an
		// unshared picture, a packet, or a non-default fill together with a marker format.
		bool custom;
		if (group.GetPicture() != null)
		{
			custom = !group.GetOptions().IsShared();
		}
		else
		{
			custom = false;
		}
		custom |= group.GetPacket() != null;
		if (group.GetStyle().GetFill() != null && !group.GetStyle().GetFill().IsDefault() && !custom)
		{
			custom = group.GetMarkerFormat() != null;
		}
		ContainerNode container = group.GetContainer();
		// The group's own container takes precedence; the style's container is used only for
		// custom groups.
		if (container == null && custom)
		{
			container = group.GetStyle().GetContainer();
		}
		if (container != null || custom)
		{
			FieldWriter field = new FieldWriter(this.context.GetVersion(), this.context.GetCharset());
			if (container != null)
			{
				field.Set(container, index);
			}
			field.Write(this.writer);
		}
		ChartElement element = group.GetElement();
		if (element == null && custom)
		{
			element = group.GetStyle().GetElement();
		}
		ItemList list = null;
		if (element != null || custom)
		{
			list = new ItemList(this.context.GetVersion(), this.context.GetCharset());
			if (element != null)
			{
				list.Set(element);
			}
			list.Write(this.writer);
		}
		// The response follows only when there is real element content, not for an empty list that
		// was written just because the group is custom.
		if (element != null)
		{
			this.WriteResponse(list);
		}
		if (group.GetStyle().GetToken() != null)
		{
			TokenRecord token = new TokenRecord();
			token.WriteValue(group.GetStyle().GetToken());
			token.Write(this.writer);
		}
		// Written only when at least one of the three flags is set.
		if (group.IsPrimary() || group.IsTertiary() || group.IsSecondary())
		{
			Ability ability = new Ability(group.IsPrimary(), group.IsSecondary(), group.IsTertiary());
			ability.Write(this.writer);
		}
		MarkerFormat format = group.GetMarkerFormat();
		if (format == null && custom)
		{
			format = group.GetStyle().GetMarker();
		}
		if (format != null || custom)
		{
			Marker marker = new Marker(this.context.GetVersion(), this.context.GetCharset());
			if (format != null)
			{
				marker.Set(format, index);
			}
			marker.Write(this.writer);
		}
		if (group.GetPacket() != null && group.GetPacket().HasFormat())
		{
			PropertyBlock block = new PropertyBlock();
			block.Set(group.GetPacket(), this.context.GetVersion());
			block.Write(this.writer);
		}
		bool hasPicture = false;
		// Opens the picture block: two size records and a slot holding the data, with the end-14
		// record written here. The matching end-12 record waits until after the point formats, gap
		// and effects, so hasPicture records that it is still open.
		if (group.GetPicture() != null && group.GetPicture().Data != null)
		{
			hasPicture = true;
			SizeWriter2 start = new SizeWriter2();
			start.Set(12, 0, index, 0);
			start.Write(this.writer);
			SizeWriter2 range = new SizeWriter2();
			range.Set(14, index, 65535, 0);
			range.Write(this.writer);
			SlotWriter slot = new SlotWriter();
			slot.Set(0, group.GetPicture().Data);
			slot.Write(this.writer);
			EndWriter end = new EndWriter();
			end.Set(14, 0, 0, 0);
			end.Write(this.writer);
		}
		// Closes the 4147 written after the data format record.
		this.writer.Write(4148);
		if (group.GetLocator() != null && group.GetLocator().Count() > 0)
		{
			this.WriteLocator(group, index, arrowType);
		}
		// Type 4165, then 2, which is the byte size of the single 16-bit gap value that follows.
		this.writer.WriteUInt16(4165);
		this.writer.WriteUInt16(2);
		this.writer.Write((short)group.GetGap());
		if (this.descriptor.GetSettings() != null && this.descriptor.GetSettings().GetFormat() != null && this.descriptor.GetEffectContainer().GetList().Count != 0)
		{
			EffectList effects = this.descriptor.GetEffectContainer().GetList();
			// For circular, ring and radial types, or for a single combined group, every effect is
			// written once, by the group at index 0. Otherwise only the effect whose index matches
			// this group is written, and only if it is default or has a style.
			if (BoundsHelper.IsCircular(group.GetArrowType()) || BoundsHelper.IsRing(group.GetArrowType()) || BoundsHelper.IsRadial(group.GetArrowType()) || (this.descriptor.Groups().Count == 1 && group.IsCombined()))
			{
				if (index == 0)
				{
					foreach (Effect effect in effects)
					{
						this.WriteEffect(effect, effect.GetIndex());
					}
				}
			}
			else
			{
				Effect single = effects.Find(index);
				if (single != null && (single.IsDefault() || single.GetStyle() != null))
				{
					this.WriteEffect(single, 65535);
				}
			}
		}
		if (hasPicture)
		{
			EndWriter pictureEnd = new EndWriter();
			pictureEnd.Set(12, 0, 0, 0);
			pictureEnd.Write(this.writer);
		}
		this.writer.Write(4148);
	}

	/// <summary>
	/// A default effect writes only its header. Other effects add a nested block containing text,
	/// flag, style and a reset property record, closed by two 4148s.
	/// </summary>
	private void WriteEffect(Effect effect, int index)
	{
		EffectHeader header = new EffectHeader(effect.IsDefault(), index);
		header.Write(this.writer);
		if (effect.IsDefault())
		{
			return;
		}
		this.writer.Write(4147);
		TextWriter2 text = new TextWriter2(this.context.GetVersion());
		text.Set(effect.GetName());
		text.Set(effect.GetValue());
		text.Write(this.writer);
		this.writer.Write(4147);
		Flag flag = new Flag(false);
		flag.Write(this.writer);
		this.WriteStyle(effect.GetStyle(), effect.GetStyleIndex(), 0, null);
		PropertyWriter property = new PropertyWriter();
		property.Reset();
		((BiffRecord)property).Write(this.writer);
		this.writer.Write(4148);
		this.writer.Write(4148);
	}

	/// <summary>
	/// Writes one data format block for each non-default point. The point index goes in the point
	/// field, and the group index fills both the series and order fields.
	/// </summary>
	private void WriteLocator(ColorGroup group, int index, ArrowType arrowType)
	{
		Locator locator = group.GetLocator();
		for (int i = 0; i < group.GetLocator().Count(); i++)
		{
			SeriesEntry entry = locator.Get(i);
			if (entry.IsDefault())
			{
				continue;
			}
			this.WriteDataFormat(entry.Index, index, index, entry.GetOptions().Enabled);
			this.writer.Write(4147);
			Terminator terminator = new Terminator();
			terminator.Set(group.GetSubFrame());
			terminator.Write(this.writer);
			FieldWriter field = new FieldWriter(this.context.GetVersion(), this.context.GetCharset());
			field.Set(entry.GetContainer(), false);
			field.Write(this.writer);
			this.WriteElement(entry.GetElement());
			TokenRecord token = new TokenRecord();
			// The token record is written for every non-default point, filled only when the point
			// has a value.
			if (entry.GetValue() != null)
			{
				token.WriteValue(entry.GetValue());
			}
			token.Write(this.writer);
			Marker marker = new Marker(this.context.GetVersion(), this.context.GetCharset());
			marker.Set(entry.GetMarkerFormat(), index);
			marker.Write(this.writer);
			if (entry.GetPacket() != null && entry.GetPacket().HasFormat())
			{
				PropertyBlock block = new PropertyBlock();
				block.Set(entry.GetPacket(), this.context.GetVersion());
				block.Write(this.writer);
			}
			this.writer.Write(4148);
		}
	}

	/// <summary>
	/// Performs an insertion sort keyed on GetOrder. It scans from start, past the group wrappers,
	/// so every item cast to Node is an entry. Because it breaks only on strictly lower order,
	/// equal orders keep arrival order: inserting order 5 into [2, 5, 7] lands between the 5 and
	/// the 7.
	/// </summary>
	private void InsertEntries(ColorGroup group, int groupIndex, ArrayList items, int start)
	{
		Entries entries = group.GetEntries();
		for (int i = 0; i < entries.Count; i++)
		{
			Node node = entries.Get(i);
			Wrapper wrapper = new Wrapper(node, 1);
			wrapper.GroupIndex = groupIndex;
			wrapper.EntryIndex = i;
			int position = start;
			while (position < items.Count)
			{
				Node other = (Node)((Wrapper)items[position]).Item;
				if (node.GetOrder() < other.GetOrder())
				{
					break;
				}
				position++;
			}
			// Running off the end appends, so the highest order ends up last.
			if (position >= items.Count)
			{
				items.Add(wrapper);
			}
			else
			{
				items.Insert(position, wrapper);
			}
		}
	}

	/// <summary>
	/// Writes every entry from index start onward. Each status record takes the entry's list index
	/// i, and each count record takes its group index plus one.
	/// </summary>
	private void WriteEntries(ArrayList items, int start)
	{
		for (int i = start; i < items.Count; i++)
		{
			Wrapper wrapper = (Wrapper)items[i];
			Node node = (Node)wrapper.Item;
			ColorGroup group = node.GetGroup();
			group.GetArrowType();
			HeaderWriter header = new HeaderWriter(RecordVersion.Default);
			header.Set(node);
			header.Write(this.writer);
			this.writer.Write(4147);
			for (int j = 0; j < 4; j++)
			{
				PropertyWriter property = new PropertyWriter();
				property.SetIndex(j);
				((BiffRecord)property).Write(this.writer);
				// The name string follows property 0 only for nodes whose name is not linked.
				if (j == 0 && !node.IsNameLinked())
				{
					StringWriter name = new StringWriter(RecordVersion.Default, node.GetName());
					name.Write(this.writer);
				}
			}
			StatusWriter status = new StatusWriter();
			status.Set(i, wrapper.EntryIndex);
			status.Write(this.writer);
			this.writer.Write(4147);
			Terminator terminator = new Terminator();
			terminator.Write(this.writer);
			FieldWriter field = new FieldWriter(this.context.GetVersion(), this.context.GetCharset());
			if (!node.IsEmpty())
			{
				field.Set((ContainerNode)node, false);
			}
			field.Write(this.writer);
			ItemList list = new ItemList(this.context.GetVersion(), this.context.GetCharset());
			list.Write(this.writer);
			TokenRecord token = new TokenRecord();
			token.Write(this.writer);
			Marker marker = new Marker(this.context.GetVersion(), this.context.GetCharset());
			marker.Write(this.writer);
			this.writer.Write(4148);
			CountWriter count = new CountWriter();
			count.Set((ushort)(wrapper.GroupIndex + 1));
			count.Write(this.writer);
			RecordSerializer serializer = new RecordSerializer();
			serializer.Serialize(node);
			serializer.Write(this.writer);
			if (this.descriptor.GetSettings() != null && this.descriptor.GetSettings().GetFormat() != null && this.descriptor.GetEffectContainer().GetList().Count != 0)
			{
				EffectList effects = this.descriptor.GetEffectContainer().GetList();
				if (!BoundsHelper.IsCircular(group.GetArrowType()) && !BoundsHelper.IsRing(group.GetArrowType()) && !BoundsHelper.IsRadial(group.GetArrowType()) && !(this.descriptor.Groups().Count == 1 && group.IsCombined()))
				{
					// The effect lookup is offset by the group count. With 3 groups, a node of
					// order 1 looks up effect 4.
					Effect effect = effects.Find(node.GetOrder() + start);
					if (effect != null && (effect.IsDefault() || effect.GetStyle() != null))
					{
						this.WriteEffect(effect, 65535);
					}
				}
			}
			this.writer.Write(4148);
		}
	}

	/// <summary>
	/// Record 4102, then 8, which is the byte size of the four 16-bit fields that follow. Each int
	/// is cast to ushort, and enabled becomes 1 or 0.
	/// </summary>
	private void WriteDataFormat(int point, int series, int order, bool enabled)
	{
		this.writer.WriteUInt16(4102);
		this.writer.WriteUInt16(8);
		this.writer.Write((ushort)point);
		this.writer.Write((ushort)series);
		this.writer.Write((ushort)order);
		if (enabled)
		{
			this.writer.WriteUInt16(1);
			return;
		}
		this.writer.WriteUInt16(0);
	}

	/// <summary>
	/// Writes a text packet: a text header, then a 4147 block holding flag, style, properties,
	/// optional text, optional session, a byte record with index and order, and an optional
	/// size/end block.
	/// </summary>
	internal void WritePacket(Packet packet, int index, int order)
	{
		TextWriter2 text = new TextWriter2(this.context.GetVersion());
		text.Set(packet);
		text.Write(this.writer);
		this.writer.Write(4147);
		Flag flag = new Flag(false);
		flag.Set(packet);
		flag.Write(this.writer);
		// Style runs are used only when both the runs and the text are non-empty; the text length
		// becomes the run count argument.
		if (packet.GetRuns() != null && packet.GetRuns().Count > 0 && packet.GetText() != null && packet.GetText().Length > 0)
		{
			this.WriteStyle(packet.GetStyle(), packet.GetStyleIndex(), packet.GetText().Length, packet.GetRuns());
		}
		else
		{
			this.WriteStyle(packet.GetStyle(), packet.GetStyleIndex(), 0, null);
		}
		PropertyWriter property = new PropertyWriter();
		property.SetPacket(packet, this.context, this.context.GetVersion(), packet.Layout);
		((BiffRecord)property).Write(this.writer);
		// The text string is written only for unlinked packets with non-empty text.
		if (!packet.IsLinked() && packet.GetText() != null && packet.GetText() != "")
		{
			StringWriter content = new StringWriter(this.context.GetVersion(), packet.GetText());
			content.Write(this.writer);
		}
		if (!packet.IsHidden() && packet.HasSession())
		{
			this.WriteSession((BlockElement)packet);
		}
		ByteWriter bytes = new ByteWriter();
		bytes.Set((byte)4, index, order);
		bytes.Write(this.writer);
		bool hasPosition = packet.HasPosition();
		bool hasData = packet.RawData != null;
		// The size and end records enclose the extras and raw data, and they are written only if
		// at least one of the two is present.
		if (hasPosition || hasData)
		{
			SizeWriter2 size = new SizeWriter2();
			size.Set(2, 5, order, index);
			size.Write(this.writer);
		}
		if (hasPosition)
		{
			Extras extras = new Extras();
			extras.Set(packet);
			extras.Write(this.writer);
		}
		if (hasData)
		{
			// Fixed-rotation packets write 0. Otherwise the value is horizontal XOR vertical XOR
			// 1: flags 1 and 0 give 0, while 0 and 0 give 1.
			int rotation = 0;
			if (!packet.IsFixedRotation())
			{
				rotation = packet.GetHorizontalFlag() ^ packet.GetVerticalFlag();
				rotation ^= 1;
			}
			// Overwrites bytes 12 to 15 of the packet's own RawData, so RawData must be at least
			// 16 bytes long and is changed in place.
			Array.Copy(BitConverter.GetBytes(rotation), 0, packet.RawData, 12, 4);
			int length = packet.RawData.Length;
			// Four header bytes come first: two fixed bytes and two bytes taken from the start of
			// the length's byte form. The raw data follows them.
			byte[] record = new byte[length + 4];
			record[0] = 157;
			record[1] = 8;
			Array.Copy(BitConverter.GetBytes(length), 0, record, 2, 2);
			Array.Copy(packet.RawData, 0, record, 4, length);
			this.writer.Write(record);
		}
		if (hasPosition || hasData)
		{
			EndWriter end = new EndWriter();
			end.Set(2, 0, 0, 0);
			end.Write(this.writer);
		}
		this.writer.Write(4148);
	}

	/// <summary>
	/// An extended block uses mode 3 and any other block mode 2. The mode record is followed by a
	/// 4147/4148 pair holding the container field and the element's list and response.
	/// </summary>
	internal void WriteSession(BlockElement block)
	{
		Mode mode;
		if (block.IsExtended())
		{
			mode = new Mode(3);
		}
		else
		{
			mode = new Mode(2);
		}
		mode.Set(block);
		mode.Write(this.writer);
		this.writer.Write(4147);
		FieldWriter field = new FieldWriter(this.context.GetVersion(), this.context.GetCharset());
		field.Set(block.GetContainer(), false);
		field.Write(this.writer);
		this.WriteElement(block.GetElement());
		this.writer.Write(4148);
	}
}
