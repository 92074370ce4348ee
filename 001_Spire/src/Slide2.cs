/*
 * Slide2 holds one group of slide records. Its constructor reads the record tree in shapeData to
 * fill the shape view, the Format, the Notes canvas and the timeline, and later members read or
 * rewrite those records. Links between groups go through ZOrder(), which is used as a key into
 * Context.FindByKey, so palette lookup, background choice and hidden-shape painting walk chains of
 * related groups. CloneInto and CreateSlide append records to a PresentationDocument and number
 * them from presentation-wide tables, while RemapIds rewrites ids in 1024-wide blocks and
 * CopyResources stamps copies with version numbers. Rendering to a bitmap, a ShapeRenderer3 or an
 * element list paints a white page, then a background, then the shapes of hidden ancestors, then
 * this group's own shapes, and finally an overlay when LicenseHelper.IsEvaluation is set.
 */
using Spire.Presentation;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Threading;

/// <summary>
/// An ItemContainer3 whose state lives in the records it wraps: shapeData (the group record),
/// styleData (its first node) and Host (its timing record). Most getters and setters read or write
/// straight through to these records. The high bit of ColorCount() is tested by IsEnabled,
/// CountImages, MoveRange, CreateSlide and CopyFrom to change their behaviour.
/// </summary>
internal class Slide2 : ItemContainer3
{
	/// <summary>
	/// Passes root to the base only; it sets none of shapeData, styleData, Host, Format, Canvas or
	/// effectRunner itself.
	/// </summary>
	internal Slide2(PresentationDocument root)
		: base(root)
	{
	}

	/// <summary>
	/// Builds the group from recGroupData in a fixed order: shape and style records, then the
	/// colour id from the first layout part, then the shape view and the Format, and last the Notes
	/// canvas and timeline. It throws ProcessingException when the first node, the Layout or the
	/// timing record is null.
	/// </summary>
	internal Slide2(PresentationDocument root, AnimationEffect3 recGroupData)
		: base(root)
	{
		SerializedArrayList parts;
		ArrayList topLevels, elements, layoutParts;
		ItemContainer2 layoutPart;
		EffectNode5 shapeProperty;
		SlideTiming shp;
		FlaggedRecord2 cl;

		shapeData = recGroupData;
		// View.suv points back at this group before any shape parts are loaded into View by the
		// svj call below.
		View.suv = this;
		nodeTree = new RunProperties(this);
		styleData = shapeData.FirstNode();
		Host = shapeData.Timing();
		if (styleData == null || Layout == null || Host == null)
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("因欖置欴", 7));
		// parts is the top-level list under Host; the shape, element and format passes below all
		// read this same list.
		parts = Host.ncb().dbz();
		// Only the direct SlideTiming and ShapeContainer children of the first ShapeContainer in
		// parts become top-level shapes; parts without any ShapeContainer give an empty list.
		topLevels = CollectShapeParts(parts);
		elements = CollectElements(parts);
		// Layout returns the parts registered for this group's Level. At least one is required,
		// because the next line indexes the first entry.
		layoutParts = Layout.__n5feceb66ffc86f38d952786c((uint)shapeData.Level);
		layoutPart = (ItemContainer2)layoutParts[0];
		// The first layout part must carry an EffectNode5; its hzj() value becomes this group's
		// ColorCount through SetColorCount.
		shapeProperty = (EffectNode5)layoutPart.FindItemOfType(typeof(EffectNode5));
		SetColorCount(shapeProperty.hzj());
		this.__n5feceb66ffc86f38d952786c(layoutParts, elements);
		// Loads the top-level shapes into View with the flags false and true; Refresh repeats this
		// same call after resetting the view.
		ListCollectionBase.svj(topLevels, this, (ListCollectionBase)View, false, true);
		// Every SlideTiming whose first dbz() child is a selected FlaggedRecord2 replaces Format,
		// so when several match, the last one in parts wins.
		for (int t = 0; t < parts.Count; ++t)
		{
			if ((shp = parts[t] as SlideTiming) == null)
				continue;
			cl = shp.dbz()[0] as FlaggedRecord2;
			if (cl == null)
				continue;
			if (cl.IsSelected())
				Format = new FormatSettings(this, shp);
		}
		// When no SlideTiming matched, View.svj(parts) supplies the Format instead.
		if (Format == null)
			Format = View.svj(parts);
		// The same CloseItems and DisposeItems pair also ends the shape reload in Refresh.
		CloseItems();
		DisposeItems();
		// The Notes canvas and the timeline are created only after the view and Format are filled,
		// and the timeline's gtu() runs at once.
		Canvas = new NamedCollectionView(this);
		effectRunner = new SlideTimeline(this);
		effectRunner.gtu();
	}


	/// <summary>
	/// Exposes shapeData through the base-class RecordBase accessor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override RecordBase __n5feceb66ffc86f38d952786c()
	{
		return shapeData;
	}


	/// <summary>
	/// Rebuilds only the shape view from the current records under Host. Unlike the constructor, it
	/// leaves the elements, colour id, Format, Notes canvas and timeline as they were.
	/// </summary>
	internal virtual void Refresh()
	{
		SerializedArrayList topLevels;
		ArrayList shapes;

		topLevels = Host.ncb().dbz();
		shapes = CollectShapeParts(topLevels);
		// The view's svk() runs first; then the shapes are loaded again with the same svj call the
		// constructor uses.
		GetView().svk();
		ListCollectionBase.svj(shapes, this, (ListCollectionBase)View, false, true);
		CloseItems();
		DisposeItems();
	}


	/// <summary>
	/// Fills gaps in this group's text formatting from newGroupData. Shapes are matched by
	/// GetPageIndex() across both flattened shape lists, and a paragraph or run property is copied
	/// only while this side still holds its unset marker, so properties already set here are kept.
	/// A failure while copying one shape is logged, and the remaining shapes are still processed.
	/// </summary>
	internal virtual void ApplyState(Slide2 newGroupData)
	{
		ArrayList sources, targets;
		Hashtable byPage;
		IEnumerator enumerator;

		sources = newGroupData.ShapesList();
		targets = ShapesList();
		// byPage indexes this group's shapes, nested group members included, by page index; when
		// indexes repeat, the shape that comes later in ShapesList() wins.
		byPage = new Hashtable();
		enumerator = targets.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShapeRenderer current = (ShapeRenderer)enumerator.Current;
			byPage[current.GetPageIndex()] = current;
		}

		enumerator = sources.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShapeRenderer source = (ShapeRenderer)enumerator.Current;
			// Source shapes without a text body are skipped, and so are source shapes whose
			// counterpart is absent or has no body.
			if (source.GetBody() == null)
				continue;
			ShapeRenderer target = (ShapeRenderer)byPage[source.GetPageIndex()];
			if (target == null || target.GetBody() == null)
				continue;
			// Paragraphs and runs are walked by the source's counts and read from the target at
			// the same positions. Any exception ends copying for this shape pair only.
			try
			{
				PartCollection sourceFrame = source.GetBody().TextFrame();
				PartCollection targetFrame = target.GetBody().TextFrame();
				for (int id = 0; id < sourceFrame.get_Count(); id++)
				{
					Paragraph from = sourceFrame.fry(id);
					Paragraph to = targetFrame.fry(id);
					// The unset markers are the values CopyFrom writes when it resets properties:
					// (Alignment5)(-1) for text direction and -1 for most numeric fields.
					if (to.TextDirectionValue() == (Alignment5)(-1))
						to.TextDirection(from.TextDirection());
					if (to.StoredBulletChar == -1)
						to.StoredBulletChar = (short)from.BulletChar();
					// HasCustomColor is the one inverted test: CopyFrom sets it to true during its
					// reset, and here true means the colour is taken from the source.
					if (to.HasCustomColor)
						to.FontColor2(from.FontColor());
					if (to.Indent() == -1)
						to.Indent2(from.IndentValue());
					if (to.AlignmentValue() == -1)
						to.Alignment(from.StyleAlignment());
					if (to.LeftMargin2() == -1)
						to.LeftMargin(from.LeftMargin());
					if (to.FirstLineIndentValue() == -1)
						to.FirstLineIndent2(from.StyleFirstLineIndent());
					if (to.LineSpacingPercentValue() == -1)
						to.LineSpacingPercent(from.LineSpacingPercent());

					RunCollection sourceRuns = from.Runs();
					RunCollection targetRuns = to.Runs();
					for (int r = 0; r < sourceRuns.get_Count(); r++)
					{
						ShapeStyle4 fromStyle = sourceRuns.gyb(r);
						ShapeStyle4 toStyle = targetRuns.gyb(r);
						if (toStyle.RawLeft() == -1)
							toStyle.Left(fromStyle.Left());
						// Inset uses -101 as its unset marker rather than -1, matching the value
						// CopyFrom assigns to inset.
						if (toStyle.RawInset() == -101)
							toStyle.Inset(fromStyle.Inset());
						if (toStyle.RawRotation() == -1)
							toStyle.Rotation(fromStyle.Rotation());
						if (toStyle.RawHeight() == -1)
							toStyle.Height(fromStyle.Height());
						if (toStyle.RawWidth() == -1)
							toStyle.Width(fromStyle.Width());
						if (toStyle.RawTop() == -1)
							toStyle.Top(fromStyle.Top());
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is logged rather than rethrown, so the outer loop moves on to the
				// next source shape.
				GraphicsUtils.LogException(ex);
			}
		}
	}


	/// <summary>
	/// Removes entries by reference, depth first. A match in the list being scanned removes that
	/// one entry and ends the scan of that list. A match inside a nested ShapeContainer removes one
	/// entry there but does not stop the scan here, so several removals can happen across different
	/// containers.
	/// </summary>
	internal static void RemovePart(SerializedArrayList parts, ComponentContainer part)
	{
		for (int t = 0; t < parts.Count; ++t)
		{
			// The object cast makes this a reference comparison, even if the element types define
			// their own equality operators.
			if (parts[t] == (object)part)
			{
				parts.RemoveAt(t);
				return;
			}
			if (parts[t] is ShapeContainer)
				RemovePart(((ShapeContainer)parts[t]).dbz(), part);
		}
	}


	/// <summary>
	/// Returns the direct SlideTiming and ShapeContainer children of the first ShapeContainer found
	/// in parts. Later ShapeContainers and deeper levels are ignored, and a list without any
	/// ShapeContainer gives an empty result.
	/// </summary>
	internal ArrayList CollectShapeParts(SerializedArrayList parts)
	{
		ArrayList result;
		SerializedArrayList children;

		result = new ArrayList();
		children = null;
		for (int t = 0; t < parts.Count; ++t)
		{
			if (parts[t] is ShapeContainer)
			{
				children = ((ShapeContainer)parts[t]).dbz();
				break;
			}
		}
		if (children == null)
			return result;
		for (int i = 0; i < children.Count; ++i)
		{
			if (children[i] is SlideTiming || children[i] is ShapeContainer)
				result.Add(children[i]);
		}
		return result;
	}


	/// <summary>
	/// Finds this group's run of layout parts. In the first ContainerNode of Layout.bfk that holds
	/// a match, it takes the first item whose EffectNode5.hzg() equals shapeData.Level, plus every
	/// following item that has no EffectNode5, and stops at the next item that has one. Example:
	/// items A (hzg 3), B (none) and C (hzg 5) with Level 3 give [A, B].
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal virtual ArrayList GetLayoutParts()
	{
		ArrayList result;
		ContainerNode md;
		EffectNode5 shapeProperty;

		result = new ArrayList();
		for (int t = 0; t < Layout.bfk.Count; ++t)
		{
			md = Layout.bfk[t] as ContainerNode;
			if (md == null)
				continue;
			for (int i = 0; i < md.tzi.Count; i++)
			{
				shapeProperty = ((ItemContainer2)md.tzi[i]).FindItemOfType(typeof(EffectNode5)) as EffectNode5;
				// An item without an EffectNode5 joins the run only after a matching item has
				// opened it, so such items before the match are not included.
				if (shapeProperty == null)
				{
					if (result.Count > 0)
						result.Add(md.tzi[i]);
					continue;
				}
				// Any later item with an EffectNode5 closes the run, even one with the same level.
				if (result.Count > 0)
					return result;
				if (shapeProperty.hzg() == shapeData.Level)
					result.Add(md.tzi[i]);
			}
			// A match inside one ContainerNode ends the search, and later ContainerNodes are not
			// examined. An empty result means no item in any ContainerNode had this Level.
			if (result.Count > 0)
				return result;
		}
		return result;
	}


	/// <summary>
	/// Maps an id into a new 1024-wide block while keeping its low 10 bits. When the id's block is
	/// already in ids, a nonzero mapping is combined with the low bits, and a zero mapping leaves
	/// the id unchanged. Otherwise a new block is allocated: an entry is appended to the effect
	/// table and the block is numbered by the table's new count. Any exception is logged and the id
	/// is returned unchanged.
	/// </summary>
	private int RemapId(SortedList ids, int uid)
	{
		int low;
		int high;

		// -1024 clears the low 10 bits and 1023 keeps only them. Example: uid 5130 gives low 5120
		// and high 10; with ids[5120] = 2048, the result is 2058.
		low = uid & -1024;
		high = uid & 1023;
		try
		{
			if (ids.ContainsKey(low))
			{
				int mapped = (int)ids[low];
				if (mapped != 0)
					return mapped | high;
				return uid;
			}
			// On the allocation path, the appended IntPoint carries the offset and flags from
			// Host's ovm() record, and its position in the table fixes the new block.
			EffectTable pt = GetContext().Presentation().GetMedia().hzv().jbm().ghy();
			OffsetRecord wt = Host.ncb().ovm();
			pt.__n5feceb66ffc86f38d952786c().Add(new IntPoint(wt.Offset(), wt.Flags()));
			// Example: if the table holds 3 entries after the Add, next is 3072 and uid 5130 maps
			// to 3082.
			int next = pt.__n5feceb66ffc86f38d952786c().Count * 1024;
			ids[uid] = next;
			return next | high;
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
			return uid;
		}
	}


	/// <summary>
	/// Rewrites ids in every record reachable from Host's part list and then in the group's trigger
	/// records. It returns sid, the largest remapped timeline id, and also writes it into Host's
	/// ovm() record. Ids in position and slide records keyed 769 change only when their block
	/// already has a nonzero mapping, so those never allocate new blocks. Timeline ids and
	/// IntPairRecord and BoundsRecord2 values pass through RemapId unconditionally and may
	/// allocate.
	/// </summary>
	internal int RemapIds(SortedList ids)
	{
		int sid;
		SerializedArrayList sl;

		// sid starts at 0, so a tree without timeline records writes and returns 0.
		sid = 0;
		sl = Host.ncb().dbz();
		for (int t = 0; t < sl.Count; ++t)
		{
			if (sl[t] is ShapeContainer)
			{
				RecordList position = ((ShapeContainer)sl[t]).GetFirstPosition();
				if (position != null && position.GetRecords().ContainsKey(769))
				{
					int uid = (int)((FlagRecord)position.GetRecords()[769]).Flags();
					int key = uid & -1024;
					// This check keeps RemapId off its allocation path for position ids: only ids
					// whose block is already mapped are rewritten.
					if (ids.ContainsKey(key) && (int)ids[key] != 0)
						((FlagRecord)position.GetRecords()[769]).__n5feceb66ffc86f38d952786c((uint)RemapId(ids, uid));
				}
				// Nested containers get the same treatment, and sid is threaded through so its
				// maximum covers the whole tree.
				sid = RemapContainerIds(ids, (ShapeContainer)sl[t], sid);
				continue;
			}
			if (sl[t] is SlideTiming)
			{
				FlaggedRecord2 cl = ((SlideTiming)sl[t]).GetTimeline();
				if (cl != null)
				{
					cl.__n5feceb66ffc86f38d952786c(RemapId(ids, cl.__n5feceb66ffc86f38d952786c()));
					// sid tracks the largest timeline id after remapping.
					if (cl.__n5feceb66ffc86f38d952786c() > sid)
						sid = cl.__n5feceb66ffc86f38d952786c();
				}
				RecordList cs = ((SlideTiming)sl[t]).GetSlide();
				if (cs != null && cs.GetRecords().ContainsKey(769))
				{
					int uid = (int)((FlagRecord)cs.GetRecords()[769]).Flags();
					int key = uid & -1024;
					if (ids.ContainsKey(key) && (int)ids[key] != 0)
						((FlagRecord)cs.GetRecords()[769]).__n5feceb66ffc86f38d952786c((uint)RemapId(ids, uid));
				}
				continue;
			}
			if (sl[t] is DefaultPreset)
			{
				DefaultPreset tsi = (DefaultPreset)sl[t];
				for (int i = 0; i < tsi.dbz().Count; i++)
				{
					IntPairRecord pair = tsi.dbz()[i] as IntPairRecord;
					if (pair != null)
						pair.__n5feceb66ffc86f38d952786c(RemapId(ids, pair.__n5feceb66ffc86f38d952786c()));
					BoundsRecord2 tbm = tsi.dbz()[i] as BoundsRecord2;
					if (tbm == null)
						continue;
					// All three BoundsRecord2 values, read through Height(), Top() and Width(), go
					// through RemapId.
					tbm.__n5feceb66ffc86f38d952786c(RemapId(ids, tbm.Height()));
					tbm.Top(RemapId(ids, tbm.Top()));
					tbm.Width(RemapId(ids, tbm.Width()));
				}
			}
		}
		// The trigger records come from btt.dqv() when this object is a ShapeGroup4, and from
		// shapeData.Trigger() otherwise. A failure there is logged and does not stop the Size
		// update below.
		try
		{
			RecordBase record;
			if ((object)this is ShapeGroup4)
				record = (RecordBase)((ShapeGroup4)(object)this).btt.dqv();
			else
				record = (RecordBase)shapeData.Trigger();
			RemapRecordIds(ids, record);
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
		// The returned sid is also stored through Size() on Host's ovm() record.
		Host.ncb().ovm().Size(sid);
		return sid;
	}


	/// <summary>
	/// Applies the same per-entry remapping as RemapIds to one container's children, recursing into
	/// nested ShapeContainers, and returns sid raised to the largest timeline id seen. Unlike
	/// RemapIds, it neither visits trigger records nor writes Size.
	/// </summary>
	internal int RemapContainerIds(SortedList ids, ShapeContainer con, int sid)
	{
		SerializedArrayList sl;

		sl = con.dbz();
		for (int t = 0; t < sl.Count; ++t)
		{
			if (sl[t] is ShapeContainer)
			{
				RecordList position = ((ShapeContainer)sl[t]).GetFirstPosition();
				if (position != null && position.GetRecords().ContainsKey(769))
				{
					int uid = (int)((FlagRecord)position.GetRecords()[769]).Flags();
					int key = uid & -1024;
					if (ids.ContainsKey(key) && (int)ids[key] != 0)
						((FlagRecord)position.GetRecords()[769]).__n5feceb66ffc86f38d952786c((uint)RemapId(ids, uid));
				}
				sid = RemapContainerIds(ids, (ShapeContainer)sl[t], sid);
				continue;
			}
			if (sl[t] is SlideTiming)
			{
				FlaggedRecord2 cl = ((SlideTiming)sl[t]).GetTimeline();
				if (cl != null)
				{
					cl.__n5feceb66ffc86f38d952786c(RemapId(ids, cl.__n5feceb66ffc86f38d952786c()));
					if (cl.__n5feceb66ffc86f38d952786c() > sid)
						sid = cl.__n5feceb66ffc86f38d952786c();
				}
				RecordList cs = ((SlideTiming)sl[t]).GetSlide();
				if (cs != null && cs.GetRecords().ContainsKey(769))
				{
					int uid = (int)((FlagRecord)cs.GetRecords()[769]).Flags();
					int key = uid & -1024;
					if (ids.ContainsKey(key) && (int)ids[key] != 0)
						((FlagRecord)cs.GetRecords()[769]).__n5feceb66ffc86f38d952786c((uint)RemapId(ids, uid));
				}
				continue;
			}
			if (sl[t] is DefaultPreset)
			{
				DefaultPreset tsi = (DefaultPreset)sl[t];
				for (int i = 0; i < tsi.dbz().Count; i++)
				{
					IntPairRecord pair = tsi.dbz()[i] as IntPairRecord;
					if (pair != null)
						pair.__n5feceb66ffc86f38d952786c(RemapId(ids, pair.__n5feceb66ffc86f38d952786c()));
					BoundsRecord2 tbm = tsi.dbz()[i] as BoundsRecord2;
					if (tbm == null)
						continue;
					tbm.__n5feceb66ffc86f38d952786c(RemapId(ids, tbm.Height()));
					tbm.Top(RemapId(ids, tbm.Top()));
					tbm.Width(RemapId(ids, tbm.Width()));
				}
			}
		}
		return sid;
	}


	/// <summary>
	/// Walks grp.bfk depth first. RecordBase children are descended into, ExtendedPropertiesRecord
	/// ordinals are remapped, and PackedRecord depths are remapped only when Mode() is 1. Because
	/// the RecordBase test comes first, an entry that is a RecordBase is only descended into.
	/// </summary>
	internal void RemapRecordIds(SortedList newUids, RecordBase grp)
	{
		IEnumerator inr;

		inr = grp.bfk.GetEnumerator();
		try
		{
			while (inr.MoveNext())
			{
				object part = inr.Current;
				if (part is RecordBase)
					RemapRecordIds(newUids, (RecordBase)part);
				else if (part is ExtendedPropertiesRecord)
				{
					ExtendedPropertiesRecord properties = (ExtendedPropertiesRecord)part;
					properties.__n5feceb66ffc86f38d952786c(RemapId(newUids, properties.Ordinal()));
				}
				else if (part is PackedRecord)
				{
					PackedRecord packed = (PackedRecord)part;
					if (packed.Mode() == (PackedRecord.RecordMode)1)
						packed.__n5feceb66ffc86f38d952786c(RemapId(newUids, packed.Depth()));
				}
			}
		}
		finally
		{
			// Disposing in the finally block releases the enumerator even when a nested call
			// throws.
			IDisposable idsp = inr as IDisposable;
			if (idsp != null)
				idsp.Dispose();
		}
	}


	/// <summary>
	/// Copies this group into root. The group record is serialized and rebuilt there, its resources
	/// are copied from Context, it gets a Level one above root's MaxDuration(), and its layout
	/// parts are duplicated byte for byte into a container entry from root, with their EffectNode5
	/// entries stamped with the new Level and id. Only then is the new Slide2 constructed, because
	/// its constructor looks up layout parts by that Level and indexes the first one. Finally, the
	/// copy's text styles are filled from an EntryLookupTable when one is found.
	/// </summary>
	internal virtual Slide2 CloneInto(PresentationDocument root)
	{
		bool isDgGroupHid;
		ObjectHolder ims;
		AnimationEffectList tpo;
		byte[] gData;
		AnimationEffect3 recGroupData;
		ContainerNode acl;
		uint gdgid;
		ArrayList srts;
		Slide2 sg;
		EntryLookupTable lookup;

		// The high bit of the sequence number selects both which container entry root returns and
		// which free-id method supplies gdgid.
		isDgGroupHid = (shapeData.SequenceNumber() & 0x80000000u) != 0u;
		ims = new ObjectHolder(null);
		// ApplyEffects runs on this group's own context, with a fresh ObjectHolder, before
		// anything is copied.
		GetContext().ApplyEffects(ims, false);
		tpo = GetContext().Presentation();
		// The version of this group's own presentation is raised by one, not root's.
		tpo.Version(tpo.Version() + 1L);
		// The buffer is sized by the record's own length accessor and filled from offset 0; it is
		// then parsed again as a new AnimationEffect3 of type 1006 in root.
		gData = new byte[shapeData.__n4e07408562bedb8b60ce05c1()];
		shapeData.__n5feceb66ffc86f38d952786c(0, gData);
		recGroupData = new AnimationEffect3(root, 1006, 0, gData.Length, gData);
		recGroupData.__n4e07408562bedb8b60ce05c1(shapeData.Packed);
		// Resources are copied for the copy's timing parts, so the references that CopyResources
		// rewrites land in the new record and not in this group's.
		CopyResources(root, Context, recGroupData.Timing().ncb().dbz());
		// Example: with root's MaxDuration() at 7, the copy gets Level 8, which the copied
		// EffectNode5 entries below also receive.
		recGroupData.Level = root.Presentation().MaxDuration() + 1;
		acl = root.GetOrAddEntry(isDgGroupHid);
		// If root.GetOrAddEntry returns null, ProcessingException aborts the copy before any
		// layout part is added.
		if (acl == null)
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10));
		if (isDgGroupHid)
			gdgid = root.ComputeFreeIdFromBase();
		else
			gdgid = root.ComputeFirstFreeId();
		// GetLayoutParts runs on this group, so it reads this group's Layout and Level.
		srts = GetLayoutParts();
		for (int t = 0; t < srts.Count; t++)
		{
			ItemContainer2 source = srts[t] as ItemContainer2;
			ItemContainer2 part = new ItemContainer2();
			acl.tzi.Add(part);
			part.Container(acl);
			// Each entry is copied by writing out its bytes and passing them, with its type and
			// Packed value, to RecordFactory.bga, which builds a new entry owned by part.
			for (int j = 0; j < source.Entries.Count; j++)
			{
				BinaryRecord entry = (BinaryRecord)source.Entries[j];
				int length = entry.__n4e07408562bedb8b60ce05c1();
				short lid = entry.Packed;
				int kind = entry.__n5feceb66ffc86f38d952786c();
				byte[] data = new byte[length];
				entry.__n5feceb66ffc86f38d952786c(0, data);
				object dObj = RecordFactory.bga(root, lid, kind, 0, length, data, part);
				part.Entries.Add(dObj);
				// Only EffectNode5 entries are retargeted; both the Level setter and the id setter
				// are called on them.
				if (dObj is EffectNode5)
				{
					((EffectNode5)dObj).__n5feceb66ffc86f38d952786c(recGroupData.Level);
					((EffectNode5)dObj).__n5feceb66ffc86f38d952786c(gdgid);
				}
			}
			// ParseLines runs once per copied part, after all of that part's entries are in place.
			part.ParseLines();
		}
		// The copy's constructor reads the freshly added layout parts; SetColorCount then
		// overwrites the colour id it took from them with gdgid.
		sg = new Slide2(root, recGroupData);
		sg.SetColorCount(gdgid);
		lookup = null;
		try
		{
			// If the entry table or its child is not found, lookup stays null, and ApplyLookup
			// then hands each handler a null entry.
			ContainerRecord2 records = GetContext().Presentation().GetMedia().hzu().bfl(5000) as ContainerRecord2;
			ContainerRecord3 child = records.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10));
			if (child != null)
				lookup = records.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10)).Child().bfl(4014) as EntryLookupTable;
		}
		catch (Exception ex)
		{
			// Only IndexOutOfRangeException and NullReferenceException are logged and swallowed;
			// any other exception aborts the copy.
			if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
				throw;
			GraphicsUtils.LogException(ex);
		}
		// The key passed is this group's ColorCount(), not the clone's.
		sg.ApplyLookup(lookup, ColorCount());
		return sg;
	}


	/// <summary>
	/// Stores the wrapper that CreateSlide and the parameterless CurrentSlide return.
	/// </summary>
	internal virtual void CurrentSlide(ShapeWrapper paintLayout)
	{
		pendingTarget = paintLayout;
	}


	/// <summary>
	/// Lazily creates this group's slide wrapper and returns it; once pendingTarget is set, every
	/// later call returns that same wrapper. It adds a layout part with an EffectNode5 to the media
	/// container, or creates that container from the tzf template when there is none. If the
	/// presentation has no record of type 1008, it first appends a header IdentifiedRecord. It then
	/// appends this group's own IdentifiedRecord at the next level, and each new record is
	/// registered in the effect table. When no wrapper exists yet, a set high bit in ColorCount()
	/// raises ProcessingException.
	/// </summary>
	public virtual ShapeWrapper CreateSlide()
	{
		ContainerNode md;
		ItemContainer2 sp;
		EffectNode5 optData;
		int level;
		FlaggedRecord tadat;
		EffectTable pt;
		OffsetRecord wt;
		int wd;
		IdentifiedRecord aYm;

		if (pendingTarget != null)
			return CurrentSlide();
		if ((ColorCount() & 0x80000000u) != 0u)
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13));

		md = GetContext().Presentation().GetMedia().hzy();
		if (md != null)
		{
			sp = new ItemContainer2();
			md.tzi.Add(sp);
			sp.Container(md);
			// The new EffectNode5, of type 1011, is built from the ContainerNode.tzg template
			// bytes.
			optData = new EffectNode5(md.Owner, 1011, 0, ContainerNode.tzg.Length, ContainerNode.tzg);
			sp.Entries.Add(optData);
		}
		else
		{
			// A container built from the tzf template already holds an ItemContainer2 whose first
			// entry is an EffectNode5, which the two casts below rely on.
			md = new ContainerNode(GetContext(), 4080, 0, ContainerNode.tzf.Length, ContainerNode.tzf);
			md.__n4e07408562bedb8b60ce05c1((short)47);
			// Inserting at Count - 1 keeps the media list's last entry last.
			GetContext().Presentation().GetMedia().bfk.Insert(GetContext().Presentation().GetMedia().bfk.Count - 1, md);
			sp = md.tzi[0] as ItemContainer2;
			optData = sp.Entries[0] as EffectNode5;
		}

		// Levels count upward from MaxDuration(). Example: with MaxDuration() at 7 and no
		// type-1008 record, the header gets level 8 and this group's record level 9; when a
		// type-1008 record exists, this group's record gets level 8.
		level = GetContext().Presentation().MaxDuration();
		if (GetContext().Presentation().bfl(1008) == null)
		{
			IdentifiedRecord header = new IdentifiedRecord(GetContext(), 1008, 0, IdentifiedRecord.lqa.Length, IdentifiedRecord.lqa);
			level = level + 1;
			header.Level = level;
			header.__n4e07408562bedb8b60ce05c1((short)15);
			tadat = header.bfk[0] as FlaggedRecord;
			// The header's flag record is stamped with the ColorCount of the object CreateCopy
			// returns, cast to Slide2.
			tadat.__n5feceb66ffc86f38d952786c(((Slide2)CreateCopy()).ColorCount());
			GetContext().Presentation().GetMedia().hzr().__n5feceb66ffc86f38d952786c(header.Level);
			// Inserting at Count - 2 keeps the last two entries of the presentation list at the
			// end; this group's own record below is placed the same way.
			GetContext().Presentation().bfk.Insert(GetContext().Presentation().bfk.Count - 2, header);
			pt = GetContext().Presentation().GetMedia().hzv().jbm().ghy();
			wt = header.lqh().ncb().ovm();
			// Each registration raises the table's third value by one, sets the record's offset
			// and appends an IntPoint. It then sets wd, the table count times 1024, on the record
			// and hands the returned value to pt. Example: 4 entries after the Add give wd 4096.
			pt.SetThirdValue(pt.GetThirdValue() + 1);
			wt.Offset(pt.CountUniqueKeys());
			pt.__n5feceb66ffc86f38d952786c().Add(new IntPoint(wt.Offset(), wt.Flags()));
			wd = pt.__n5feceb66ffc86f38d952786c().Count * 1024;
			pt.__n5feceb66ffc86f38d952786c(header.__n5feceb66ffc86f38d952786c(wd));
		}

		aYm = new IdentifiedRecord(GetContext(), 1008, 0, IdentifiedRecord.lqb.Length, IdentifiedRecord.lqb);
		level = level + 1;
		aYm.Level = level;
		aYm.__n4e07408562bedb8b60ce05c1((short)15);
		tadat = aYm.bfk[0] as FlaggedRecord;
		tadat.__n5feceb66ffc86f38d952786c(ColorCount());
		// optData, the EffectNode5 added above, takes this record's level and this group's
		// ColorCount, which ties the new layout part to both.
		optData.__n5feceb66ffc86f38d952786c(aYm.Level);
		optData.__n5feceb66ffc86f38d952786c(ColorCount());
		// The first entry of the first layout part is cast to EffectNode5 and given true; each
		// GetLayoutParts call here walks Layout again.
		if (GetLayoutParts().Count > 0)
			((EffectNode5)((ItemContainer2)GetLayoutParts()[0]).Entries[0]).__n5feceb66ffc86f38d952786c(true);

		// styleData takes the flags of the new record's flag record, which was just stamped with
		// ColorCount().
		styleData.__n5feceb66ffc86f38d952786c(tadat.Flags());
		GetContext().Presentation().bfk.Insert(GetContext().Presentation().bfk.Count - 2, aYm);
		// pendingTarget is set before the table registration below, so the early return at the top
		// applies from here on.
		CurrentSlide(new ShapeWrapper(this, aYm));
		pt = GetContext().Presentation().GetMedia().hzv().jbm().ghy();
		wt = aYm.lqh().ncb().ovm();
		pt.SetThirdValue(pt.GetThirdValue() + 1);
		// The header takes its offset from CountUniqueKeys(), while this record takes GetMaxKey()
		// + 1.
		wt.Offset(pt.GetMaxKey() + 1);
		pt.__n5feceb66ffc86f38d952786c().Add(new IntPoint(wt.Offset(), wt.Flags()));
		wd = pt.__n5feceb66ffc86f38d952786c().Count * 1024;
		pt.__n5feceb66ffc86f38d952786c(aYm.__n5feceb66ffc86f38d952786c(wd));
		return CurrentSlide();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public ShapeWrapper CurrentSlide()
	{
		return pendingTarget;
	}


	/// <summary>
	/// The colour id is the group record's sequence number; its high bit is the flag that IsEnabled
	/// and several guards test.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override uint ColorCount()
	{
		return shapeData.SequenceNumber();
	}


	/// <summary>
	/// Writes through to shapeData, so ColorCount() returns the new value at once.
	/// </summary>
	internal virtual void SetColorCount(uint value)
	{
		shapeData.__n5feceb66ffc86f38d952786c(value);
	}


	/// <summary>
	/// ZOrder is the key passed to Context.FindByKey to reach the related group. A value of 0 ends
	/// the chains walked during rendering, while ColorAt and SetColorAt turn 0 into
	/// FirstRowEntry().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public uint ZOrder()
	{
		return styleData.nau();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void ZOrder(uint value)
	{
		styleData.nav(value);
	}


	/// <summary>
	/// True exactly when the high bit of ColorCount() is set.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsEnabled()
	{
		return (ColorCount() & 0x80000000u) != 0u;
	}


	/// <summary>
	/// Returns this group's 1-based position among the items in Layout.hzx().tzi that carry an
	/// EffectNode5 with hzj() of at least 256, counting itself; items below 256 are passed over.
	/// Example: hzj values 100, 300, then this group's id give 2. When this group's id is not
	/// found, the count of all qualifying items is returned, and a set high bit gives 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int CountImages()
	{
		int z;
		IEnumerator enumerator;
		ItemContainer2 sp;
		EffectNode5 thisSP;

		if ((ColorCount() & 0x80000000u) != 0u)
			return 0;
		z = 0;
		enumerator = Layout.hzx().tzi.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				sp = (ItemContainer2)enumerator.Current;
				thisSP = sp.FindItemOfType(typeof(EffectNode5)) as EffectNode5;
				if (thisSP == null)
					continue;
				if (thisSP.hzj() == ColorCount())
					return z + 1;
				if (thisSP.hzj() < 256u)
					continue;
				z = z + 1;
			}
		}
		finally
		{
			IDisposable idsp = enumerator as IDisposable;
			if (idsp != null)
				idsp.Dispose();
		}
		return z;
	}


	/// <summary>
	/// Moves this group's run of layout items (its EffectNode5 item plus the following items
	/// without one) so that it sits before the value-th item carrying an EffectNode5, counting
	/// every such item. Nothing happens when the high bit is set, when value is below 1, when this
	/// group has no item, or when the run already sits at the target. With no value-th item, the
	/// run goes to the end.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void MoveRange(int value)
	{
		ArrayList existingShapes;
		ArrayList allParts;
		int start;
		int count;
		int target;
		ItemContainer2 curP;
		EffectNode5 thisSP;

		if ((ColorCount() & 0x80000000u) != 0u)
			return;
		if (value < 1)
			return;
		// InsertRange places the run before the target item, so raising value by one when it
		// exceeds CountImages() moves the landing point one item further along.
		if (CountImages() < value)
			value = value + 1;
		existingShapes = new ArrayList();
		allParts = Layout.hzx().tzi;
		start = -1;
		count = -1;
		target = -1;
		// One pass finds three positions: start, the index of this group's item; count, the
		// distance from start to the next EffectNode5 item; and target, the index where value
		// reaches 0. Items from start up to that next item are collected as the run.
		for (int y = 0; y < allParts.Count; y++)
		{
			curP = allParts[y] as ItemContainer2;
			thisSP = curP.FindItemOfType(typeof(EffectNode5)) as EffectNode5;
			if (thisSP != null)
			{
				if (start >= 0 && count < 0)
					count = y - start;
				if (start < 0 && thisSP.hzj() == ColorCount())
					start = y;
				value = value - 1;
				if (value == 0)
					target = y;
			}
			if (start >= 0 && count < 0)
				existingShapes.Add(allParts[y]);
		}
		if (target < 0)
			target = allParts.Count;
		if (start < 0)
			return;
		if (start == target)
			return;
		// A run that reaches the end of the list has no closing item, so its length is the number
		// of items collected.
		if (count < 0)
			count = existingShapes.Count;
		// For a forward move, the run is inserted first and removed afterwards, so target does not
		// shift; for a backward move, removing first leaves target in place. Example: [A, B, C, D]
		// with run [A, B] and target 3 becomes [A, B, C, A, B, D], then [C, A, B, D].
		if (start <= target)
		{
			allParts.InsertRange(target, existingShapes);
			allParts.RemoveRange(start, count);
		}
		else
		{
			allParts.RemoveRange(start, count);
			allParts.InsertRange(target, existingShapes);
		}
	}


	[System.Runtime.CompilerServices.SpecialName]
	public ParagraphLevel Theme()
	{
		return styleData.nat();
	}


	/// <summary>
	/// When IsHidden is set, rendering also paints the shapes of the groups reached through the
	/// ZOrder chain.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		return styleData.naw();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void IsHidden(bool value)
	{
		styleData.__n4e07408562bedb8b60ce05c1(value);
	}


	/// <summary>
	/// When IsSelectable is set, ColorAt and SetColorAt look up the palette through the ZOrder
	/// chain.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSelectable()
	{
		return styleData.nax();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void IsSelectable(bool value)
	{
		styleData.nav(value);
	}


	/// <summary>
	/// When IsDeleted is set, rendering takes the background from a group reached through the
	/// ZOrder chain instead of this group's own Format.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDeleted()
	{
		return styleData.nay();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void IsDeleted(bool value)
	{
		styleData.__n5feceb66ffc86f38d952786c(value);
	}


	/// <summary>
	/// The name is the group record's text.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public virtual string Name()
	{
		return shapeData.GetText();
	}


	[System.Runtime.CompilerServices.SpecialName]
	public virtual void Name(string value)
	{
		shapeData.__n5feceb66ffc86f38d952786c(value);
	}


	/// <summary>
	/// Resolves which palette applies, then reads from it. While the current group IsSelectable and
	/// is not a ShapeGroup4, it moves to the group named by its ZOrder, or to
	/// Context.FirstRowEntry() when ZOrder is 0, and it stops when the key finds nothing. The
	/// palette comes from btt.dqm() for a ShapeGroup4, or from the group record's Step() otherwise.
	/// The entry at colorIndex is converted by GraphicsUtils.ColorFromRgb.
	/// </summary>
	public override Color ColorAt(int colorIndex)
	{
		SlotRecord pas;
		Slide2 source;
		uint scolr;

		source = this;
		while (source.IsSelectable() && !((object)source is ShapeGroup4))
		{
			if (source.styleData.nau() == 0u)
				source = Context.FirstRowEntry();
			else if (Context.FindByKey(source.styleData.nau()) != null)
				source = Context.FindByKey(source.styleData.nau());
			else
				break;
		}
		if ((object)source is ShapeGroup4)
			pas = ((ShapeGroup4)(object)source).btt.dqm();
		else
			pas = source.shapeData.Step();
		scolr = (uint)pas.__n5feceb66ffc86f38d952786c(colorIndex);
		return GraphicsUtils.ColorFromRgb(scolr);
	}


	/// <summary>
	/// Writes a palette entry and detaches from an inherited palette on the first change. If the
	/// resolved palette belongs to another group, IsSelectable is cleared here, all 8 entries are
	/// copied into this group's own palette, and only then is colorIndex written. Writing a value
	/// equal to the current one changes nothing, including the inheritance.
	/// </summary>
	public virtual void SetColorAt(int colorIndex, Color color)
	{
		SlotRecord pas;
		SlotRecord own;
		Slide2 source;
		int aFa;

		source = this;
		while (source.IsSelectable() && !((object)source is ShapeGroup4))
		{
			if (source.styleData.nau() == 0u)
				source = Context.FirstRowEntry();
			else if (Context.FindByKey(source.styleData.nau()) != null)
				source = Context.FindByKey(source.styleData.nau());
			else
				break;
		}
		if ((object)source is ShapeGroup4)
			pas = ((ShapeGroup4)(object)source).btt.dqm();
		else
			pas = source.shapeData.Step();
		aFa = (int)GraphicsUtils.ColorToRgb(color);
		// Equality is tested on the packed RGB value from GraphicsUtils.ColorToRgb.
		if (pas.__n5feceb66ffc86f38d952786c(colorIndex) == aFa)
			return;
		if (source != this)
		{
			IsSelectable(false);
			if ((object)this is ShapeGroup4)
				own = ((ShapeGroup4)(object)this).btt.dqn();
			else
				own = shapeData.FindStep();
			// Copying all 8 entries keeps the unchanged colours equal to the inherited ones after
			// the link is cut.
			for (int i = 0; i < 8; i++)
				own.__n5feceb66ffc86f38d952786c(i, pas.__n5feceb66ffc86f38d952786c(i));
			pas = own;
		}
		pas.__n5feceb66ffc86f38d952786c(colorIndex, aFa);
	}


	/// <summary>
	/// The enum value is used directly as the palette index.
	/// </summary>
	public void SetColorAt(ColorScheme4 colorIndex, Color color)
	{
		this.SetColorAt((int)colorIndex, color);
	}


	/// <summary>
	/// Adds a text box 100 units high across the full slide width, filled with a fixed string. It
	/// gives each paragraph's first run fixed formatting with a border, then centres the box
	/// vertically on the slide.
	/// </summary>
	internal void DrawPlaceholderText()
	{
		Size ss;
		string sName;
		TextBoxShape ps;
		PartCollection ppts;
		IEnumerator enumerator;
		Paragraph pt;

		ss = GetContext().SlideSize();
		sName = Spire.Presentation.Collections.AnimationEffectCollection.b("沕沽沿沴沐沎沋沞洐濊濚濒澆澘滔滜漶湆湊淼滀滃滐沴沲沿沷沋沈沓沐沆沞沐沁", 10);
		ps = GetView().svh(0, 0, ss.Width, 100).LoadTextContent(sName);
		ppts = ps.TextFrame();
		ps.__n5feceb66ffc86f38d952786c((ErrorCode)1);
		ps.GetStyle().ecf(false);
		((ShapeRenderer)ps).__n5feceb66ffc86f38d952786c((LayoutFlags)32u);
		enumerator = ppts.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				pt = (Paragraph)enumerator.Current;
				pt.TextDirection((Alignment5)1);
				pt.Runs().gyb(0).Rotation((short)32);
				pt.Runs().gyb(0).FillColor(Color.FromArgb(255, 255, 216, 207));
				pt.Runs().gyb(0).IsBordered(true);
			}
		}
		finally
		{
			IDisposable idsp = enumerator as IDisposable;
			if (idsp != null)
				idsp.Dispose();
		}
		ps.ShowBorder(true);
		// Example: a slide height of 4320 and a rotated height of 100 give a centre-Y argument of
		// 2110.
		ps.SetCenterY((ss.Height - ps.GetRotatedHeight()) / 2);
	}


	/// <summary>
	/// Renders the whole slide, with sizes given as scale numbers divided by 8. Example: xSize 0.2
	/// gives a factor of 0.025, so a slide 5760 wide becomes (int)(144 + 0.5) = 144 pixels. Sizes
	/// that round to 0 or less are raised to 1.
	/// </summary>
	public Image GetImage(double xSize, double ySize)
	{
		float xScale;
		float yScale;
		Size imageSize;

		xScale = (float)xSize / 8f;
		yScale = (float)ySize / 8f;
		imageSize = new Size((int)(Context.SlideSize().Width * xScale + 0.5),
		                     (int)(Context.SlideSize().Height * yScale + 0.5));
		if (imageSize.Width <= 0)
			imageSize.Width = 1;
		if (imageSize.Height <= 0)
			imageSize.Height = 1;

		return GetImage(imageSize, new Rectangle(new Point(0, 0), Context.SlideSize()), null);
	}


	/// <summary>
	/// Wraps selectedParts in an spr3727 and passes it as the filter argument.
	/// </summary>
	public Image GetImage(ICollection selectedParts, Size imageSize, Rectangle sourceBounds)
	{
		return this.GetImage(imageSize, sourceBounds, new spr3727(selectedParts));
	}


	public Image GetImage(ICollection selectedParts, double imageWidth, double imageHeight, Rectangle sourceBounds)
	{
		return this.GetImage(imageWidth, imageHeight, sourceBounds, new spr3727(selectedParts));
	}


	/// <summary>
	/// Like the two-number overload, except that the factor applies to sourceBounds instead of the
	/// whole slide. Example: a width of 1440 with imageWidth 1 gives 180 pixels.
	/// </summary>
	public Image GetImage(double imageWidth, double imageHeight, Rectangle sourceBounds, FillStyle2 filter)
	{
		float xScale;
		float yScale;

		xScale = (float)imageWidth / 8f;
		yScale = (float)imageHeight / 8f;
		var imageSize = new Size((int)(sourceBounds.Width * xScale + 0.5), (int)(sourceBounds.Height * yScale + 0.5));
		if (imageSize.Width <= 0)
			imageSize.Width = 1;
		if (imageSize.Height <= 0)
			imageSize.Height = 1;

		return this.GetImage(imageSize, sourceBounds, filter);
	}


	/// <summary>
	/// Renders the whole slide area into a bitmap of exactly imageSize.
	/// </summary>
	public Image GetImage(Size imageSize)
	{
		return this.GetImage(imageSize, new Rectangle(new Point(0, 0), GetContext().SlideSize()), null);
	}


	/// <summary>
	/// Paints into a new 32-bit bitmap at 96 dpi that maps sourceBounds onto imageSize. The order
	/// is: a white fill; the background from this group, or from the ZOrder chain when IsDeleted is
	/// set; the shapes of hidden ancestors when IsHidden is set; this group's own shapes; and the
	/// overlay when LicenseHelper.IsEvaluation is set. Throws ArgumentException when either size
	/// has a width or height below 1.
	/// </summary>
	public Image GetImage(Size imageSize, Rectangle sourceBounds, FillStyle2 filter)
	{
		RenderContext2 dwP;
		Bitmap img;
		TransformMatrix trans;
		Graphics thisG;
		ArrayList parts, partsObject;
		float xScale;
		float yScale;

		if (imageSize.Height < 1 || imageSize.Width < 1)
			throw new ArgumentException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
		if (sourceBounds.Height < 1 || sourceBounds.Width < 1)
			throw new ArgumentException(Spire.Presentation.Collections.AnimationEffectCollection.b("夓夔夒壸奀媡奇奇奇娛娟娕奤奚奣奇奒奣奕奟奘奖", 14), Spire.Presentation.Collections.AnimationEffectCollection.b("。岣崄岣崆岣巘巄巀平巀巘巂巆巌巀巍巅巍巍巃巂巌巋弁異寁寔采", 14));

		// The render context index is CountImages() plus the context's Rotation() minus 1, the
		// same formula that Render and RenderWithLayout use.
		dwP = new RenderContext2(this, Context2(), CountImages() + GetContext().Rotation() - 1, StyleDefaults.bxw, null);
		// Example: sourceBounds 2880 wide drawn into 720 pixels gives an xScale of 0.25. The two
		// axes scale independently, so the aspect ratio is not preserved.
		xScale = (float)imageSize.Width / (float)sourceBounds.Width;
		yScale = (float)imageSize.Height / (float)sourceBounds.Height;
		img = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppRgb);
		img.SetResolution(96f, 96f);
		trans = new TransformMatrix();
		trans.__n19581e27de7ced00ff1ce50b(xScale, yScale);
		// With Prepend, the translation by -X and -Y applies before the scale, so the top-left
		// corner of sourceBounds lands at pixel (0, 0). Example: with bounds at (100, 50) and
		// scale 2, point (150, 50) maps to (100, 0).
		trans.__n2c624232cdd221771294dfbb((float)(-sourceBounds.X), (float)(-sourceBounds.Y), MatrixOrder.Prepend);
		thisG = Graphics.FromImage(img);
		Brush whiteBrush = Brushes.White;
		thisG.FillRectangle(whiteBrush, new Rectangle(0, 0, imageSize.Width, imageSize.Height));
		parts = new ArrayList();
		partsObject = new ArrayList();

		//
		// Paint the background of this group or of the group it stands for
		//
		if (IsDeleted())
		{
			// The chain is followed past groups that are themselves IsDeleted, and it stops at
			// ZOrder 0 or at a key that finds nothing.
			Slide2 sha = Context.FindByKey(ZOrder());
			while (sha != null && sha.IsDeleted() && sha.ZOrder() != 0u)
				sha = Context.FindByKey(sha.ZOrder());
			// A background is painted only when its parent group is null or has a slide; dwP.iwk
			// then receives that Format's geometry.
			if (sha != null && (sha.GetFormat().GetParentGroup() == null || sha.GetFormat().GetParentGroup().GetSlide() != null))
			{
				sha.GetFormat().__n5feceb66ffc86f38d952786c(img, trans, parts, partsObject, dwP);
				dwP.iwk = sha.GetFormat().GetGeometry();
			}
		}
		else if (GetFormat().GetParentGroup() == null || GetFormat().GetParentGroup().GetSlide() != null)
		{
			GetFormat().__n5feceb66ffc86f38d952786c(img, trans, parts, partsObject, dwP);
			dwP.iwk = GetFormat().GetGeometry();
		}

		//
		// Paint the shapes of the hidden groups below this one
		//
		if (IsHidden())
		{
			// lp is filled with Insert(0), so the farthest ancestor comes first and is painted
			// first. Example: this group points to hidden A, and A points to B, which is not
			// hidden, so lp is [B, A].
			ArrayList lp = new ArrayList();
			Slide2 tp = Context.FindByKey(ZOrder());
			if (tp != null)
				lp.Add(tp);
			while (tp != null && tp.IsHidden() && tp.ZOrder() != 0u)
			{
				tp = Context.FindByKey(tp.ZOrder());
				if (tp != null)
					lp.Insert(0, tp);
			}
			for (int z = 0; z < lp.Count; z++)
			{
				Slide2 thisP = lp[z] as Slide2;
				for (int t = 0; t < thisP.GetView().get_Count(); t++)
				{
					ShapeRenderer pl = thisP.GetView().svh(t);
					// Shapes whose parent group has no slide are left out, as in the own-shape
					// loop below.
					if (pl.GetParentGroup() != null && pl.GetParentGroup().GetSlide() == null)
						continue;
					bool skip = false;
					if (pl.GetBody() != null)
					{
						EmbeddedDataRecord apd = pl.GetBody().GetParentGroup().__n5feceb66ffc86f38d952786c((ElementCode)61453) as EmbeddedDataRecord;
						if (apd != null)
						{
							ContainerNode md = apd.Payload();
							// Each test pairs a non-negative payload index with a Context2() flag
							// that is off, and every test also requires IsEmptySequence(); the
							// last test instead requires Printable() off and Theme() equal to 0.
							// Only shapes whose body's parent group holds an EmbeddedDataRecord
							// for ElementCode 61453 can be skipped.
							if (md.tzx() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
								skip = true;
							else if (md.uaa() >= 0 && !Context2().Flagged() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzy() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzz() >= 0 && !Context2().Locked() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzw() >= 0 && !Context2().Visible() && pl.IsEmptySequence())
								skip = true;
							else if (!Context2().Printable() && (int)Theme() == 0 && pl.IsEmptySequence())
								skip = true;
						}
					}
					if (!skip)
						pl.__n5feceb66ffc86f38d952786c(img, trans, parts, partsObject, dwP);
				}
			}
		}

		//
		// Paint the actual diagram
		//
		for (int t = 0; t < GetView().get_Count(); t++)
		{
			ShapeRenderer shape = GetView().svh(t);
			if (shape.GetParentGroup() != null && shape.GetParentGroup().GetSlide() == null)
				continue;
			shape.__n5feceb66ffc86f38d952786c(img, trans, parts, partsObject, dwP);
		}

		// The overlay is drawn in a 5760 by 4320 logical space that is scaled onto the bitmap.
		// Example: a 1440 by 1080 image scales both axes by 0.25.
		if (LicenseHelper.IsEvaluation)
		{
			thisG.TextRenderingHint = TextRenderingHint.AntiAlias;
			thisG.ScaleTransform(imageSize.Width / 5760f, imageSize.Height / 4320f, MatrixOrder.Append);
			Font dft = new Font(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), 192f, FontStyle.Bold);
			SolidBrush backBrush = new SolidBrush(Color.FromArgb(255, 216, 207));
			StringFormat ag = new StringFormat();
			ag.Alignment = StringAlignment.Center;
			Rectangle rect = new Rectangle(0, 0, 5760, 4320);
			string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 14);
			// MeasureString runs while holding the object from LockProvider.rek(), so callers
			// sharing that object measure one at a time.
			object wtm = LockProvider.rek();
			SizeF measured;
			Monitor.Enter(wtm);
			try
			{
				measured = thisG.MeasureString(text, dft, rect.Width, ag);
			}
			finally
			{
				Monitor.Exit(wtm);
			}
			// The text rectangle is shrunk to the measured height and centred vertically within
			// the 4320-high space.
			rect.Y = (rect.Height - (int)measured.Height) / 2;
			rect.Height = (int)measured.Height;
			thisG.DrawString(text, dft, backBrush, (RectangleF)rect, ag);
		}
		return img;
	}


	/// <summary>
	/// Renders the whole slide through a ScaledImageCanvas into a bitmap sized by the scale numbers
	/// divided by 8. Unlike the public overloads, it neither rounds nor raises sizes to a minimum
	/// of 1.
	/// </summary>
	internal Image GetImage(float xSize, float ySize)
	{
		float xs, ys;
		Bitmap thumb;
		ScaledImageCanvas dg;

		xs = xSize / 8f;
		ys = ySize / 8f;
		Size size = Context.SlideSize();
		// Example: xSize 0.2 on a slide 5760 wide gives (int)144 = 144 pixels.
		thumb = new Bitmap((int)(size.Width * xs), (int)(Context.SlideSize().Height * ys));
		thumb.SetResolution(96f, 96f);
		dg = new ScaledImageCanvas(thumb, GetContext().SlideSize().Width, GetContext().SlideSize().Height);
		// Render receives a new ValueHolder as its options, so its effect options come from that
		// object's ljv().
		Render(dg, new ValueHolder());
		dg.Dispose();
		return thumb;
	}


	public void Save(string fileName)
	{
		Save(fileName, (AnimationSequence)null);
	}


	public void Save(Stream outStream)
	{
		this.Save(outStream, (AnimationSequence)null);
	}


	public void Save(string fileName, AnimationSequence opt)
	{
		// FileMode.Create replaces an existing file; the stream is closed after the stream
		// overload returns.
		FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
		this.Save(fileStream, opt);
		fileStream.Close();
	}


	/// <summary>
	/// Renders into a ShapeXmlWriter sized to the slide at 72 dpi, then writes the finished
	/// document to pictureStream.
	/// </summary>
	public void Save(Stream pictureStream, AnimationSequence opt)
	{
		ShapeXmlWriter metafile;

		var size = Context.SlideSize();
		// opt goes both to the writer and, cast to FillStyleBase, to Render.
		metafile = new ShapeXmlWriter(size.Width, Context.SlideSize().Height, 72f, 72f, opt, (UniqueNameGenerator)null);
		Render((ShapeRenderer3)metafile, (FillStyleBase)opt);
		metafile.WriteDocumentTo(pictureStream);
		metafile.Dispose();
	}


	/// <summary>
	/// Paints the slide onto a ShapeRenderer3 in the same order as the bitmap renderer: the white
	/// page rectangle, the background, the hidden ancestors' shapes, the own shapes, then the
	/// overlay. Each paint call gets a new empty ArrayList.
	/// </summary>
	internal void Render(ShapeRenderer3 dg, FillStyleBase opt)
	{
		RenderContext2 dwP;
		Size slideSize;
		RectangleF rct;
		ShapeFill pg;
		EffectOptions2 effectOptions;

		slideSize = GetContext().SlideSize();
		rct = new RectangleF(0f, 0f, slideSize.Width, (float)GetContext().SlideSize().Height);
		pg = new ShapeFill((FillSource)null, rct, 0f, (GraphicsPath)null);
		pg.FillType(Spire.Presentation.Converter.Entity.FillType.Solid);
		pg.FillColor(Color.White);
		dg.__n5feceb66ffc86f38d952786c(rct, (LineFormat2)null, pg);

		effectOptions = null;
		// A null opt leaves the effect options null.
		if (opt != null)
			effectOptions = opt.ljv();
		dwP = new RenderContext2(this, Context2(), CountImages() + GetContext().Rotation() - 1, StyleDefaults.bxw, effectOptions);

		if (IsDeleted())
		{
			Slide2 sha = Context.FindByKey(ZOrder());
			while (sha != null && sha.IsDeleted() && sha.ZOrder() != 0u)
				sha = Context.FindByKey(sha.ZOrder());
			if (sha != null && (sha.GetFormat().GetParentGroup() == null || sha.GetFormat().GetParentGroup().GetSlide() != null))
				sha.GetFormat().__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}
		else if (GetFormat().GetParentGroup() == null || GetFormat().GetParentGroup().GetSlide() != null)
		{
			GetFormat().__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}

		// Builds the same farthest-first chain of hidden ancestors as the bitmap renderer, with
		// the same skip tests.
		if (IsHidden())
		{
			ArrayList lp = new ArrayList();
			Slide2 tp = Context.FindByKey(ZOrder());
			if (tp != null)
				lp.Add(tp);
			while (tp != null && tp.IsHidden() && tp.ZOrder() != 0u)
			{
				tp = Context.FindByKey(tp.ZOrder());
				if (tp != null)
					lp.Insert(0, tp);
			}
			for (int z = 0; z < lp.Count; z++)
			{
				Slide2 thisP = lp[z] as Slide2;
				for (int t = 0; t < thisP.GetView().get_Count(); t++)
				{
					ShapeRenderer pl = thisP.GetView().svh(t);
					bool skip = false;
					if (pl.GetBody() != null)
					{
						EmbeddedDataRecord apd = pl.GetBody().GetParentGroup().__n5feceb66ffc86f38d952786c((ElementCode)61453) as EmbeddedDataRecord;
						if (apd != null)
						{
							ContainerNode md = apd.Payload();
							if (md.tzx() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
								skip = true;
							else if (md.uaa() >= 0 && !Context2().Flagged() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzy() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzz() >= 0 && !Context2().Locked() && pl.IsEmptySequence())
								skip = true;
							else if (md.tzw() >= 0 && !Context2().Visible() && pl.IsEmptySequence())
								skip = true;
							else if (!Context2().Printable() && (int)Theme() == 0 && pl.IsEmptySequence())
								skip = true;
						}
					}
					if (!skip)
						pl.__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
				}
			}
		}

		for (int t = 0; t < GetView().get_Count(); t++)
		{
			ShapeRenderer shape = GetView().svh(t);
			if (shape.GetParentGroup() != null && shape.GetParentGroup().GetSlide() == null)
				continue;
			shape.__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}

		// The transform is reset before the overlay, so the overlay text is placed in the target's
		// own coordinates.
		dg.ggx(new TransformMatrix());
		if (!LicenseHelper.IsEvaluation)
			return;

		TextStyle2 styles = new TextStyle2(GetContext().GetHandle());
		styles.gsr(true);
		styles.gsr(Color.FromArgb(192, 255, 216, 207));
		styles.gtb(true);
		styles.gsr(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18));
		styles.gsu((short)24);
		string[] dummy = new string[] {
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 18)
		};
		SizeF[] size = new SizeF[dummy.Length];
		PointF origin = new PointF(0f, 0f);
		float totalHeight = 0f;
		// Each string is measured at the origin, and the total height centres the block
		// vertically. Each line is then centred horizontally, using dg.ggx() as the width, as the
		// page rectangle in RenderWithLayout does.
		for (int j = 0; j < dummy.Length; j++)
		{
			size[j] = dg.__n5feceb66ffc86f38d952786c(dummy[j], origin, styles);
			totalHeight += size[j].Height;
		}
		origin.Y = (dg.Height() - totalHeight) / 2f;
		for (int j = 0; j < dummy.Length; j++)
		{
			origin.X = (dg.ggx() - size[j].Width) / 2f;
			dg.__n5feceb66ffc86f38d952786c(dummy[j], new RectangleF(origin, size[j]), styles);
			origin.Y += size[j].Height;
		}
	}


	/// <summary>
	/// Renders through the current slide wrapper and through parPL, the first row entry's wrapper,
	/// instead of the ZOrder chain. Without a current wrapper, dwP.iwj is set and only parPL's
	/// background and shapes are painted. With one, its IsEnabled2() picks whose background is
	/// drawn, its IsAvailable() decides whether parPL's shapes are drawn, and its own shapes
	/// follow. opt.ljv() is called without a null check, so opt must not be null.
	/// </summary>
	private void RenderWithLayout(ShapeRenderer3 dg, FillStyleBase opt)
	{
		RenderContext2 dwP;
		RectangleF rctf;
		ShapeFill pg;
		bool arrangingPara;
		bool marking;
		ShapeWrapper curPL, parPL;

		// The page rectangle takes its size from the target renderer rather than from the slide
		// size.
		rctf = new RectangleF(0f, 0f, (float)dg.ggx(), (float)dg.Height());
		pg = new ShapeFill((FillSource)null, rctf, 0f, (GraphicsPath)null);
		pg.FillType(Spire.Presentation.Converter.Entity.FillType.Solid);
		pg.FillColor(Color.White);
		dg.__n5feceb66ffc86f38d952786c(rctf, (LineFormat2)null, pg);

		arrangingPara = true;
		marking = true;
		curPL = CurrentSlide();
		parPL = GetContext().FirstRowEntry().CurrentSlide();
		dwP = new RenderContext2(this, Context2(), CountImages() + GetContext().Rotation() - 1, StyleDefaults.bxw, opt.ljv());
		if (curPL == null)
		{
			dwP.iwj = true;
		}
		else
		{
			arrangingPara = curPL.IsEnabled2();
			marking = curPL.IsAvailable();
		}

		if (arrangingPara)
		{
			if (parPL != null && (parPL.GetFormat().GetParentGroup() == null || parPL.GetFormat().GetParentGroup().GetSlide() != null))
				parPL.GetFormat().__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}
		else if (curPL.GetFormat().GetParentGroup() == null || curPL.GetFormat().GetParentGroup().GetSlide() != null)
		{
			curPL.GetFormat().__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}

		if (marking)
		{
			for (int t = 0; t < parPL.GetView().get_Count(); t++)
			{
				ShapeRenderer pl = parPL.GetView().svh(t);
				bool skip = false;
				if (pl.GetBody() != null)
				{
					EmbeddedDataRecord apd = pl.GetBody().GetParentGroup().__n5feceb66ffc86f38d952786c((ElementCode)61453) as EmbeddedDataRecord;
					if (apd != null)
					{
						ContainerNode md = apd.Payload();
						if (md.tzx() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
							skip = true;
						else if (md.uaa() >= 0 && !Context2().Flagged() && pl.IsEmptySequence())
							skip = true;
						else if (md.tzy() >= 0 && !Context2().Hidden() && pl.IsEmptySequence())
							skip = true;
						else if (md.tzz() >= 0 && !Context2().Locked() && pl.IsEmptySequence())
							skip = true;
						else if (md.tzw() >= 0 && !Context2().Visible() && pl.IsEmptySequence())
							skip = true;
						else if (!Context2().Printable() && (int)Theme() == 0 && pl.IsEmptySequence())
							skip = true;
					}
				}
				// When a current wrapper exists, parPL shapes whose EnumerateEffects().atn is
				// PresetShape 5 or 6 are left out as well.
				if (!skip && curPL != null && pl.EnumerateEffects() != null
					&& (pl.EnumerateEffects().atn == (PresetShape)5 || pl.EnumerateEffects().atn == (PresetShape)6))
					skip = true;
				if (!skip)
					pl.__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
			}
		}

		// Without a current wrapper there are no own shapes, and the method returns before the
		// overlay.
		if (curPL == null)
			return;

		for (int t = 0; t < curPL.GetView().get_Count(); t++)
		{
			ShapeRenderer shape = curPL.GetView().svh(t);
			if (shape.GetParentGroup() != null && shape.GetParentGroup().GetSlide() == null)
				continue;
			shape.__n5feceb66ffc86f38d952786c(dg, new ArrayList(), dwP);
		}

		dg.ggx(new TransformMatrix());
		if (!LicenseHelper.IsEvaluation)
			return;

		TextStyle2 styles = new TextStyle2(GetContext().GetHandle());
		styles.gsr(true);
		styles.gsr(Color.FromArgb(192, 255, 216, 207));
		styles.gtb(true);
		styles.gsr(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
		styles.gsu((short)24);
		string[] dummy = new string[] {
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 19)
		};
		SizeF[] size = new SizeF[dummy.Length];
		PointF origin = new PointF(0f, 0f);
		float totalHeight = 0f;
		for (int j = 0; j < dummy.Length; j++)
		{
			size[j] = dg.__n5feceb66ffc86f38d952786c(dummy[j], origin, styles);
			totalHeight += size[j].Height;
		}
		origin.Y = (dg.Height() - totalHeight) / 2f;
		for (int j = 0; j < dummy.Length; j++)
		{
			origin.X = (dg.ggx() - size[j].Width) / 2f;
			dg.__n5feceb66ffc86f38d952786c(dummy[j], new RectangleF(origin, size[j]), styles);
			origin.Y += size[j].Height;
		}
	}


	internal ElementList GetElements(FillStyleBase paintOptions)
	{
		return this.GetElements(true, paintOptions);
	}


	/// <summary>
	/// Renders onto a PageRenderer at the slide size and 72 dpi, with the context handle set first,
	/// and returns the elements it collected; vector is passed to the renderer unchanged.
	/// </summary>
	internal ElementList GetElements(bool vector, FillStyleBase paintOptions)
	{
		PageRenderer dgs;
		Size size = Context.SlideSize();
		dgs = new PageRenderer(size.Width, Context.SlideSize().Height, 72f, 72f, vector);
		dgs.__n5feceb66ffc86f38d952786c(GetContext().GetHandle());
		Render(dgs, paintOptions);
		return dgs.GetElements();
	}

	/// <summary>
	/// Works like GetElements, but the renderer is sized by SlideSizeBounds() and painted by
	/// RenderWithLayout, so paintOptions must not be null.
	/// </summary>
	internal ElementList GetLayoutElements(bool vector, FillStyleBase paintOptions)
	{
		PageRenderer dgs;
		Size size = Context.SlideSizeBounds();
		dgs = new PageRenderer(size.Width, Context.SlideSizeBounds().Height, 72f, 72f, vector);
		dgs.__n5feceb66ffc86f38d952786c(GetContext().GetHandle());
		RenderWithLayout(dgs, paintOptions);
		return dgs.GetElements();
	}


	/// <summary>
	/// Passes 0.2 to the two-number overload; a slide 5760 wide gives a thumbnail 144 pixels wide.
	/// </summary>
	public Image Thumbnail()
	{
		return this.GetImage(0.2, 0.2);
	}


	/// <summary>
	/// Returns the RunProperties created for this group in the constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public RunProperties Listener()
	{
		return nodeTree;
	}


	public void CopyFrom(Slide2 otherShape)
	{
		this.CopyFrom(otherShape, true, true);
	}


	public void CopyFrom(Slide2 otherShape, bool otherPropertiesFlag)
	{
		this.CopyFrom(otherShape, otherPropertiesFlag, true);
	}


	/// <summary>
	/// Re-links this group's shapes to otherShape. For each shape, the id stored in its border
	/// width finds a counterpart cs in the group named by ZOrder(); cs's font record yields a key,
	/// and that key finds the target in otherShape. A matched shape takes the target's geometry
	/// when cloneBlipDataFlag is set or when it still sits where cs sits. It then gets a fresh
	/// StyleRecord, can have its paragraph and run properties reset to unset markers, and stores
	/// the target's page index as its link. Unmatched shapes get link 0.
	/// </summary>
	internal void CopyFrom(Slide2 otherShape, bool otherPropertiesFlag, bool cloneBlipDataFlag)
	{
		Slide2 sha;
		IEnumerator enumerator;

		// otherShape must have the high bit of its ColorCount set; otherwise ProcessingException
		// is thrown before anything changes.
		if ((otherShape.ColorCount() & 0x80000000u) == 0u)
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("編誖誆誁誆誑砨虝", 11));

		// When ZOrder() finds no group, no shape is touched, but ZOrder is still replaced at the
		// end.
		sha = GetContext().FindByKey(ZOrder());
		if (sha != null)
		{
			enumerator = ShapesList().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ShapeRenderer impl = enumerator.Current as ShapeRenderer;
				if (impl == null)
					continue;
				bool moved = false;
				ShapeRenderer cs = null;
				ShapeRenderer target = null;
				// A border width of 0 or less means the shape has no stored counterpart.
				if (impl.GetBorderWidth() > 0)
					cs = sha.FindItemById(impl.GetBorderWidth());
				if (cs != null)
				{
					int key = -1;
					// key stays -1 unless cs's parent group has a font record with a
					// FindFirstOfTypeD entry; a negative key leaves the shape unmatched.
					if (cs.GetParentGroup() != null && cs.GetParentGroup().GetFonts() != null && cs.GetParentGroup().GetFonts().FindFirstOfTypeD() != null)
						key = cs.GetParentGroup().GetFonts().FindFirstOfTypeD().klt();
					if (key >= 0)
					{
						target = otherShape.FindItemByKey(key);
						// When the key finds nothing, the renderer payload's tzn() value is tried
						// through FindTarget.
						if (target == null && cs.GetParentGroup() != null && cs.GetParentGroup().GetRenderer() != null && cs.GetParentGroup().GetRenderer().Payload() != null)
						{
							key = cs.GetParentGroup().GetRenderer().Payload().tzn();
							target = otherShape.FindTarget(key);
						}
					}
				}
				if (target != null)
				{
					// same starts true when cloneBlipDataFlag is set, so the geometry is taken
					// over without any position test.
					bool same = cloneBlipDataFlag;
					if (!cloneBlipDataFlag)
					{
						if (impl.GetBody() != null && impl.GetBody().HasFill())
						{
							// A shape with a filled body is compared at an anchor chosen by the
							// body's ErrorCode, which adds half or all of the rotated width or
							// height to the centre values. The summed gap over both axes must be
							// below 10. Example for code 1: impl Y 100 with height 40 gives 120,
							// cs Y 105 with height 20 gives 115, so a Y gap of 5 plus an X gap of
							// 3 totals 8 and passes. Codes not listed leave same false.
							switch (impl.GetBody().__n5feceb66ffc86f38d952786c())
							{
								case (ErrorCode)0:
								case (ErrorCode)6:
									same = Math.Abs(impl.ComputeCenterX() - cs.ComputeCenterX()) + Math.Abs(impl.ComputeCenterY() - cs.ComputeCenterY()) < 10;
									break;
								case (ErrorCode)1:
									same = Math.Abs(impl.ComputeCenterX() - cs.ComputeCenterX()) + Math.Abs(impl.ComputeCenterY() + impl.ComputeRotatedHeight() / 2 - cs.ComputeCenterY() - cs.ComputeRotatedHeight() / 2) < 10;
									break;
								case (ErrorCode)2:
								case (ErrorCode)7:
									same = Math.Abs(impl.ComputeCenterX() - cs.ComputeCenterX()) + Math.Abs(impl.ComputeCenterY() + impl.ComputeRotatedHeight() - cs.ComputeCenterY() - cs.ComputeRotatedHeight()) < 10;
									break;
								case (ErrorCode)3:
								case (ErrorCode)8:
									same = Math.Abs(impl.ComputeCenterX() + impl.ComputeRotatedWidth() / 2 - cs.ComputeCenterX() - cs.ComputeRotatedWidth() / 2) + Math.Abs(impl.ComputeCenterY() - cs.ComputeCenterY()) < 10;
									break;
								case (ErrorCode)4:
									same = Math.Abs(impl.ComputeCenterX() + impl.ComputeRotatedWidth() / 2 - cs.ComputeCenterX() - cs.ComputeRotatedWidth() / 2) + Math.Abs(impl.ComputeCenterY() + impl.ComputeRotatedHeight() / 2 - cs.ComputeCenterY() - cs.ComputeRotatedHeight() / 2) < 10;
									break;
								case (ErrorCode)5:
								case (ErrorCode)9:
									same = Math.Abs(impl.ComputeCenterX() + impl.ComputeRotatedWidth() / 2 - cs.ComputeCenterX() - cs.ComputeRotatedWidth() / 2) + Math.Abs(impl.ComputeCenterY() + impl.ComputeRotatedHeight() - cs.ComputeCenterY() - cs.ComputeRotatedHeight()) < 10;
									break;
							}
						}
						else
						{
							// Other shapes must match in centre and size together, with the four
							// differences summing to less than 20.
							same = Math.Abs(impl.ComputeCenterX() - cs.ComputeCenterX()) + Math.Abs(impl.ComputeCenterY() - cs.ComputeCenterY()) + Math.Abs(impl.ComputeRotatedWidth() - cs.ComputeRotatedWidth()) + Math.Abs(impl.ComputeRotatedHeight() - cs.ComputeRotatedHeight()) < 20;
						}
					}
					if (same)
					{
						impl.SetCenterX(target.ComputeCenterX());
						impl.SetCenterY(target.ComputeCenterY());
						impl.SetRotatedWidth(target.ComputeRotatedWidth());
						impl.ApplyRotatedHeight(target.ComputeRotatedHeight());
					}

					PartCollection parts = null;
					PresentationShape ig = impl.EnumerateEffects() as PresentationShape;
					if (ig != null)
					{
						// The old StyleRecord is removed, and a new one is inserted right after
						// the BindingAttribute entry.
						StyleRecord spCs = ig.ato.FindItemOfType(typeof(StyleRecord)) as StyleRecord;
						StyleRecord nCsp = new StyleRecord(ig.ato);
						if (spCs != null)
							ig.ato.Entries.Remove(spCs);
						ig.ato.Entries.Insert(ig.ato.IndexOfType(typeof(BindingAttribute)) + 1, nCsp);
						parts = ig.__n59e19706d51d39f66711c265();
					}
					else if (impl.EnumerateEffects() == null && impl.GetBody() != null)
					{
						// A shape with no effects but with a body gets the same StyleRecord swap
						// in the first item of its renderer payload.
						EmbeddedDataRecord vis = ((SlideTiming)(object)impl.buo).GetRenderer();
						if (vis != null && vis.Payload() != null)
						{
							ItemContainer2 curP = (ItemContainer2)vis.Payload().tzi[0];
							StyleRecord spCs1 = curP.FindItemOfType(typeof(StyleRecord)) as StyleRecord;
							StyleRecord nCs1 = new StyleRecord(curP);
							if (spCs1 != null)
								curP.Entries.Remove(spCs1);
							curP.Entries.Insert(curP.IndexOfType(typeof(BindingAttribute)) + 1, nCs1);
							parts = impl.GetBody().TextFrame();
						}
					}

					if (parts != null)
					{
						for (int lo = 0; lo < parts.get_Count(); lo++)
						{
							Paragraph ss = parts.fry(lo);
							// The reset values are the unset markers that ApplyState looks for, so
							// a later ApplyState fills them from its source.
							if (otherPropertiesFlag)
							{
								ss.StoredBold = false;
								ss.StoredItalic = false;
								ss.StoredUnderline = false;
								ss.StoredStrikeout = false;
								ss.StoredBulletChar = -1;
								ss.StoredIndent = -1;
								ss.StoredAlignment = -1;
								ss.StoredFontColor = Color.Empty;
								ss.StoredColorIndex = -1;
								ss.HasCustomColor = true;
								ss.TextDirection((Alignment5)(-1));
								ss.StoredLineSpacingPercent = -1;
								ss.StoredFirstLineIndent = -1;
								ss.StoredLeftMargin = -1;
								ss.StoredBulletEnabled = -1;
								ss.RightMargin = -1;
								ss.StoredNumberingEnabled = -1;
								ss.Kerning = -1;
								ss.StoredBaseline = -1;
								ss.StoredOffset = -1;
								ss.StoredWidth = -1;
							}
							RunCollection en = ss.Runs();
							for (int i = 0; i < en.get_Count(); i++)
							{
								ShapeStyle4 topose = en.gyb(i);
								if (otherPropertiesFlag)
								{
									topose.flagBits = 0;
									topose.styleBits = 0;
									topose.width = -1;
									topose.height = -1;
									topose.left = -1;
									topose.top = -1;
									topose.rotation = -1;
									topose.fillColor = Color.Black;
									topose.themeIndex = 3;
									topose.isAutomatic = true;
									topose.inset = -101;
								}
							}
						}
					}
					// The target's page index becomes the stored link, which GetBorderWidth reads
					// back on the next call.
					impl.SetBorderWidth(target.GetPageIndex());
					moved = true;
				}
				if (!moved)
					impl.SetBorderWidth(0);
			}
		}
		// ZOrder takes otherShape's ColorCount(), which later FindByKey(ZOrder()) lookups use.
		ZOrder(otherShape.ColorCount());
		this.__n5feceb66ffc86f38d952786c((WrappedCollection2)null, false);
	}


	/// <summary>
	/// A new ListSyncer over Layout and shapeData is created on each call; the result is null only
	/// when shapeData is unset.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ListSyncer Context2()
	{
		if (shapeData == null)
			return null;
		return new ListSyncer(Layout, shapeData);
	}


	[System.Runtime.CompilerServices.SpecialName]
	public NamedCollectionView Notes()
	{
		return Canvas;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public SlideTimeline Timeline()
	{
		return effectRunner;
	}


	/// <summary>
	/// Get child shape with its name.
	/// </summary>
	public ShapeRenderer SetName(string fltName)
	{
		ShapeRenderer fltPart;
		int t;

		// Searches only the top level of the view, not nested group members. It returns the first
		// shape whose GetTitle() compares equal by String.CompareTo, which is culture-sensitive,
		// or null when none matches.
		for (t = 0; t < GetView().get_Count(); ++t)
		{
			fltPart = GetView().svh(t);
			if (fltPart == null)
				continue;
			if (fltPart.GetTitle().CompareTo(fltName) == 0)
				return fltPart;
		}
		return null;
	}


	/// <summary>
	/// Flattens the view depth first, listing each group shape before its members.
	/// </summary>
	internal ArrayList ShapesList()
	{
		var array = new ArrayList();
		CollectShapes(GetView(), array);
		return array;
	}


	private void CollectShapes(WrappedCollection2 shapeCollection, ArrayList resultArray)
	{
		GroupShape2 group;
		IEnumerator enumerator;

		enumerator = shapeCollection.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ShapeRenderer shape = (ShapeRenderer)enumerator.Current;
				resultArray.Add(shape);
				group = shape as GroupShape2;
				if (group != null)
					CollectShapes(group.GetShapes(), resultArray);
			}
		}
		finally
		{
			IDisposable idsp = enumerator as IDisposable;
			if (idsp != null)
				idsp.Dispose();
		}
	}


	/// <summary>
	/// Maps page index to shape across all nesting levels; a later shape with the same index
	/// replaces an earlier one.
	/// </summary>
	internal Hashtable ShapesTable()
	{
		Hashtable result;

		result = new Hashtable();
		CollectShapes(GetView(), result);
		return result;
	}


	private void CollectShapes(WrappedCollection2 shapeCollection, Hashtable result)
	{
		GroupShape2 group;
		IEnumerator enumerator;

		enumerator = shapeCollection.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ShapeRenderer curS = (ShapeRenderer)enumerator.Current;
				result[curS.GetPageIndex()] = curS;
				group = curS as GroupShape2;
				if (group != null)
					CollectShapes(group.GetShapes(), result);
			}
		}
		finally
		{
			IDisposable idsp = enumerator as IDisposable;
			if (idsp != null)
				idsp.Dispose();
		}
	}

	/// <summary>
	/// Uses this group's own ColorCount as the lookup key.
	/// </summary>
	internal void ApplyLookup(EntryLookupTable associateWorkbook)
	{
		this.ApplyLookup(associateWorkbook, this.ColorCount());
	}


	/// <summary>
	/// Gives every text frame its style. Each shape body, and the current wrapper's frame, receive
	/// the style found through their font record's FindFirstOfTypeC child. Each PresentationShape
	/// handler receives the lookup entry for key and its handler key shifted left by 4; for
	/// example, handler key 3 looks up sub-key 48. A null lookup gives every handler a null entry.
	/// </summary>
	internal void ApplyLookup(EntryLookupTable lookup, uint key)
	{
		IEnumerator inr;
		ShapeWrapper current;
		IDictionaryEnumerator idss;

		inr = ShapesList().GetEnumerator();
		while (inr.MoveNext())
		{
			ShapeRenderer shape = inr.Current as ShapeRenderer;
			if (shape.GetBody() == null)
				continue;
			TextBoxShape ps = shape.GetBody();
			ChildListRecord fonts = ps.GetParentGroup().GetFonts();
			EffectNode3 style = null;
			if (fonts != null)
			{
				ContainerRecord2 wst = fonts.FindFirstOfTypeC();
				if (wst != null)
				{
					ContainerRecord3 entry = wst.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("間揑揝揝揢", 17));
					if (entry != null)
						style = entry.Child().lrv();
				}
			}
			// style is reset for each shape, so when the chain is incomplete, fsa receives null
			// rather than the previous shape's style.
			ps.TextFrame().fsa(style);
		}

		current = CurrentSlide();
		if (current != null && current.ufp != null)
		{
			ChildListRecord fonts = current.ufp.GetFonts();
			EffectNode3 style = null;
			if (fonts != null)
			{
				ContainerRecord2 ost = fonts.FindFirstOfTypeC();
				if (ost != null)
				{
					ContainerRecord3 entry = ost.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("間揑揝揝揢", 17));
					if (entry != null)
						style = entry.Child().lrv();
				}
			}
			current.__n5feceb66ffc86f38d952786c().fsa(style);
		}

		// Handler keys are cast to int, so the table from GetHandlers() must hold int keys.
		idss = (IDictionaryEnumerator)GetHandlers().GetEnumerator();
		while (idss.MoveNext())
		{
			PresentationShape ig = idss.Value as PresentationShape;
			if (ig == null)
				continue;
			EffectNode3 entry = null;
			if (lookup != null)
				entry = lookup.__n5feceb66ffc86f38d952786c(key, (short)((int)idss.Key << 4));
			ig.__n59e19706d51d39f66711c265().fsa(entry);
		}
	}


	/// <summary>
	/// Copies palette entries 0 to 7 from source through SetColorAt, so the first entry that
	/// differs detaches this group from an inherited palette.
	/// </summary>
	public void ApplyColors(PageItem source)
	{
		for (ColorScheme4 colorIndex = (ColorScheme4)0; (int)colorIndex < 8; colorIndex = (ColorScheme4)((int)colorIndex + 1))
			this.SetColorAt(colorIndex, source.ujw(colorIndex));
	}


	/// <summary>
	/// Walks the ZOrder chain starting after this group and returns the first ShapeGroup4 it
	/// reaches, or null when a key finds nothing. This group itself is never returned, because the
	/// loop looks up the next group before testing.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override ItemContainer3 __ne7f6c011776e8db7cd330b54()
	{
		Slide2 current = this;
		do
		{
			current = current.GetContext().FindByKey(current.ZOrder());
		}
		while (current != null && !((object)current is ShapeGroup4));
		return current;
	}

	/// <summary>
	/// Searches the whole context for the id, not only this group's shapes.
	/// </summary>
	internal override ShapeRenderer __n5feceb66ffc86f38d952786c(int id)
	{
		return ShapeSearch.FindShapeByIdAcrossSlides(GetContext(), id);
	}


	[System.Runtime.CompilerServices.SpecialName]
	internal override Size __nef2d127de37b942baad06145()
	{
		return GetContext().SlideSize();
	}


	/// <summary>
	/// Entries are created under this group's ColorCount, with index widened to int.
	/// </summary>
	internal override AttributeValue __n5feceb66ffc86f38d952786c(ItemKind3 kind, short index)
	{
		return GetContext().CreateEntry(ColorCount(), kind, (int)index);
	}


	/// <summary>
	/// For each SlideTiming in parts and in nested ShapeContainers, copies the resource its font
	/// record points to from source into target, then copies its timing sequence node. Each copied
	/// resource is appended to target's EffectGroup2 and stamped with that group's version raised
	/// by one. The font reference and the slide record keyed 267 are then pointed at that version.
	/// A null source does nothing.
	/// </summary>
	internal static void CopyResources(PresentationDocument target, PresentationDocument source, SerializedArrayList parts)
	{
		if (source == null)
			return;
		for (int t = 0; t < parts.Count; ++t)
		{
			// Nested containers are processed recursively before the loop moves on.
			if (parts[t] is ShapeContainer)
			{
				CopyResources(target, source, ((ShapeContainer)parts[t]).dbz());
				continue;
			}
			if (!(parts[t] is SlideTiming))
				continue;
			ChildListRecord fonts = ((SlideTiming)parts[t]).GetFonts();
			if (fonts == null)
				continue;
			// The szg() value of the FindFirstOfTypeB entry is the index into source's
			// EffectGroup2. The entry kinds below are tried in a fixed order, and only the first
			// one present is copied.
			if (fonts.FindFirstOfTypeB() != null)
			{
				uint index = fonts.FindFirstOfTypeB().szg();
				EffectGroup2 sourceGroup = source.Presentation().GetMedia().hzt();
				// A null source group or version record returns from this call, so the remaining
				// entries of this list are not processed.
				if (sourceGroup == null)
					return;
				if (sourceGroup.olh() == null)
					return;
				IEffectList effects = sourceGroup.__n5feceb66ffc86f38d952786c((int)index);
				object entry = sourceGroup.oli((int)index);
				DocumentRootRecord rootRecord = entry as DocumentRootRecord;
				GroupRecord groupRecord = entry as GroupRecord;
				spr975 headerRecord = entry as spr975;
				object listEntry = sourceGroup.olj((int)index);
				spr3367 listRecord = (spr3367)listEntry;
				object styleRecord = sourceGroup.olh((int)index);
				RecordList records = ((SlideTiming)parts[t]).GetSlide();

				// Besides the effect list itself, this branch copies the embedded data object
				// found by its category and points the copy's FifthValue at the new object's
				// level. A null property block or an embedded object that is not found skips this
				// SlideTiming entirely, timing copy included.
				if (effects != null)
				{
					if (effects.__n5feceb66ffc86f38d952786c() == null)
						continue;
					ContainerNode2 media = target.Presentation().GetMedia();
					EffectGroup2 group = media.hzt();
					// The target group is created when first needed and inserted at media index 1;
					// every branch does the same.
					if (group == null)
					{
						group = new EffectGroup2();
						media.bfk.Insert(1, group);
					}
					VersionRecord version = group.olh();
					// Each copy is made by writing the source record's bytes and parsing them as a
					// new record of the same kind in target, then copying its Packed value.
					byte[] data = new byte[((RecordBase)effects).__n4e07408562bedb8b60ce05c1()];
					((RecordBase)effects).__n5feceb66ffc86f38d952786c(0, data);
					IEffectList copy;
					if (effects is DurationNode)
						copy = new DurationNode(target, 4044, 0, data.Length, data);
					else if (effects is MasterContainer)
						copy = new MasterContainer(target, 4046, 0, data.Length, data);
					else
						copy = new EffectListRecord3(target, 4078, 0, data.Length, data);
					((RecordBase)copy).__n4e07408562bedb8b60ce05c1(((RecordBase)effects).Packed);
					int category = effects.__n5feceb66ffc86f38d952786c().FifthValue();
					EmbeddedDataObject embedded = source.Presentation().FindByCategory(category) as EmbeddedDataObject;
					if (embedded == null)
						continue;
					data = new byte[embedded.__n4e07408562bedb8b60ce05c1()];
					((BinaryRecord)embedded).__n5feceb66ffc86f38d952786c(0, data);
					EmbeddedDataObject embeddedCopy = new EmbeddedDataObject(target, 4113, 0, data.Length, data);
					embeddedCopy.__n4e07408562bedb8b60ce05c1(embedded.Packed);
					// The embedded copy takes a level one above target's MaxDuration() and is
					// inserted before the last two presentation entries.
					embeddedCopy.Level = target.Presentation().MaxDuration() + 1;
					target.Presentation().bfk.Insert(target.Presentation().bfk.Count - 2, embeddedCopy);
					copy.__n5feceb66ffc86f38d952786c().FifthValue(embeddedCopy.Level);
					group.bfk.Add(copy);
					PropertyBlockRecord block = copy.__n5feceb66ffc86f38d952786c();
					// Example: a version of 4 becomes 5, and 5 is stamped on the copy, on the font
					// reference and in the new FlagRecord under key 267.
					uint next = version.Version() + 1u;
					version.__n5feceb66ffc86f38d952786c(next);
					block.ThirdValue((int)next);
					fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
					// The record under key 267 is replaced rather than updated, and only when the
					// slide record list exists.
					if (records != null)
						records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
				}
				else if (rootRecord != null)
				{
					// When a branch finds its inner record null, it continues with the next entry,
					// which also skips the timing copy.
					if (rootRecord.Child() == null)
						continue;
					ContainerNode2 media = target.Presentation().GetMedia();
					EffectGroup2 group = media.hzt();
					if (group == null)
					{
						group = new EffectGroup2();
						media.bfk.Insert(1, group);
					}
					VersionRecord version = group.olh();
					byte[] data = new byte[rootRecord.__n4e07408562bedb8b60ce05c1()];
					rootRecord.__n5feceb66ffc86f38d952786c(0, data);
					DocumentRootRecord rootCopy = new DocumentRootRecord(target, 4102, 0, data.Length, data);
					rootCopy.__n4e07408562bedb8b60ce05c1(rootRecord.Packed);
					group.bfk.Add(rootCopy);
					StyleRecord2 style = rootCopy.Child().ole();
					uint next = version.Version() + 1u;
					version.__n5feceb66ffc86f38d952786c(next);
					style.__n5feceb66ffc86f38d952786c((int)next);
					fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
					if (records != null)
						records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
				}
				else if (groupRecord != null)
				{
					if (groupRecord.GetShapeRecord() == null)
						continue;
					ContainerNode2 media = target.Presentation().GetMedia();
					EffectGroup2 group = media.hzt();
					if (group == null)
					{
						group = new EffectGroup2();
						media.bfk.Insert(1, group);
					}
					VersionRecord version = group.olh();
					byte[] data = new byte[groupRecord.__n4e07408562bedb8b60ce05c1()];
					groupRecord.__n5feceb66ffc86f38d952786c(0, data);
					GroupRecord groupCopy = new GroupRecord(target, 4103, 0, data.Length, data);
					groupCopy.__n4e07408562bedb8b60ce05c1(groupRecord.Packed);
					group.bfk.Add(groupCopy);
					StyleRecord2 style = groupCopy.GetShapeRecord().ole();
					uint next = version.Version() + 1u;
					version.__n5feceb66ffc86f38d952786c(next);
					style.__n5feceb66ffc86f38d952786c((int)next);
					fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
					if (records != null)
						records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
				}
				else if (headerRecord != null)
				{
					if (headerRecord.Header() == null)
						continue;
					ContainerNode2 media = target.Presentation().GetMedia();
					EffectGroup2 group = media.hzt();
					if (group == null)
					{
						group = new EffectGroup2();
						media.bfk.Insert(1, group);
					}
					VersionRecord version = group.olh();
					byte[] data = new byte[headerRecord.__n4e07408562bedb8b60ce05c1()];
					headerRecord.__n5feceb66ffc86f38d952786c(0, data);
					spr975 headerCopy = new spr975(target, 4074, 0, data.Length, data);
					headerCopy.__n4e07408562bedb8b60ce05c1(headerRecord.Packed);
					group.bfk.Add(headerCopy);
					StyleRecord2 style = headerCopy.Header().ole();
					uint next = version.Version() + 1u;
					version.__n5feceb66ffc86f38d952786c(next);
					style.__n5feceb66ffc86f38d952786c((int)next);
					fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
					if (records != null)
						records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
				}
				else if (listRecord != null)
				{
					ContainerNode2 media = target.Presentation().GetMedia();
					EffectGroup2 group = media.hzt();
					if (group == null)
					{
						group = new EffectGroup2();
						media.bfk.Insert(1, group);
					}
					VersionRecord version = group.olh();
					byte[] data = new byte[listRecord.__n4e07408562bedb8b60ce05c1()];
					listRecord.__n5feceb66ffc86f38d952786c(0, data);
					spr3367 listCopy = new spr3367(target, 4109, 0, data.Length, data);
					listCopy.__n4e07408562bedb8b60ce05c1(listRecord.Packed);
					group.bfk.Add(listCopy);
					StyleRecord2 style = listCopy.__nd4735e3a265e16eee03f5971();
					uint next = version.Version() + 1u;
					version.__n5feceb66ffc86f38d952786c(next);
					style.__n5feceb66ffc86f38d952786c((int)next);
					fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
					if (records != null)
						records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
				}
				else if (styleRecord != null)
				{
					// A RootRecord also needs its sequence node. The node named by Status().zny()
					// is copied into target's SequenceBlock (created at media index 2 when
					// absent), numbered from that block's checksum, and the copy's Status is
					// pointed at it. Any other styleRecord is cast to StyledTextContainer.
					if (styleRecord is RootRecord)
					{
						RootRecord acut = (RootRecord)styleRecord;
						ContainerNode2 media = target.Presentation().GetMedia();
						EffectGroup2 group = media.hzt();
						if (group == null)
						{
							group = new EffectGroup2();
							media.bfk.Insert(1, group);
						}
						VersionRecord version = group.olh();
						SequenceBlock sequence = media.iac();
						if (sequence == null)
						{
							sequence = new SequenceBlock();
							media.bfk.Insert(2, sequence);
						}
						byte[] data = new byte[acut.__n4e07408562bedb8b60ce05c1()];
						acut.__n5feceb66ffc86f38d952786c(0, data);
						RootRecord rootCopy = new RootRecord(target, 4111, 0, data.Length, data);
						rootCopy.__n4e07408562bedb8b60ce05c1(acut.Packed);
						int sequenceId = acut.Status().zny();
						SequenceNode node = source.Presentation().GetMedia().iac().__n5feceb66ffc86f38d952786c(sequenceId);
						// If the source node is not found, this SlideTiming is skipped, timing
						// copy included.
						if (node == null)
							continue;
						data = new byte[node.__n4e07408562bedb8b60ce05c1()];
						node.__n5feceb66ffc86f38d952786c(0, data);
						SequenceNode nodeCopy = new SequenceNode(target, 2022, 0, data.Length, data);
						nodeCopy.__n4e07408562bedb8b60ce05c1(node.Packed);
						sequence.bfk.Add(nodeCopy);
						ChecksumRecord2 checksum = sequence.dqi();
						// Sequence nodes are numbered from the checksum value plus one, separately
						// from the version counter below.
						uint next = checksum.StoredValue() + 1u;
						checksum.__n5feceb66ffc86f38d952786c(next);
						nodeCopy.__n5feceb66ffc86f38d952786c((int)next);
						rootCopy.Status().znz(nodeCopy.syz());
						group.bfk.Add(rootCopy);
						StyleRecord2 config = rootCopy.Config();
						next = version.Version() + 1u;
						version.__n5feceb66ffc86f38d952786c(next);
						config.__n5feceb66ffc86f38d952786c((int)next);
						fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
						if (records != null)
							records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
					}
					else
					{
						StyledTextContainer acve = (StyledTextContainer)styleRecord;
						ContainerNode2 media = target.Presentation().GetMedia();
						EffectGroup2 group = media.hzt();
						if (group == null)
						{
							group = new EffectGroup2();
							media.bfk.Insert(1, group);
						}
						VersionRecord version = group.olh();
						byte[] data = new byte[acve.__n4e07408562bedb8b60ce05c1()];
						acve.__n5feceb66ffc86f38d952786c(0, data);
						StyledTextContainer textCopy = new StyledTextContainer(target, 4112, 0, data.Length, data);
						textCopy.__n4e07408562bedb8b60ce05c1(acve.Packed);
						group.bfk.Add(textCopy);
						StyleRecord2 style = textCopy.DefaultStyle();
						uint next = version.Version() + 1u;
						version.__n5feceb66ffc86f38d952786c(next);
						style.__n5feceb66ffc86f38d952786c((int)next);
						fonts.FindFirstOfTypeB().__n5feceb66ffc86f38d952786c(version.Version());
						if (records != null)
							records.GetRecords()[267] = new FlagRecord(267, false, version.Version());
					}
				}
			}

			// The timing copy runs only for entries not skipped above, and only when the
			// FindFirstOfTypeA entry has an nce() record with a positive ThirdValue.
			if (fonts.FindFirstOfTypeA() == null || fonts.FindFirstOfTypeA().nce() == null)
				continue;
			ExtendedRecord timing = fonts.FindFirstOfTypeA().nce();
			if (timing.ThirdValue() <= 0u)
				continue;
			ContainerNode2 timingMedia = target.Presentation().GetMedia();
			SequenceBlock timingBlock = timingMedia.iac();
			if (timingBlock == null)
			{
				timingBlock = new SequenceBlock();
				timingMedia.bfk.Insert(2, timingBlock);
			}
			// ThirdValue is the id of the source sequence node; if that node is not found, nothing
			// is copied.
			int timingId = (int)timing.ThirdValue();
			SequenceNode timingNode = source.Presentation().GetMedia().iac().__n5feceb66ffc86f38d952786c(timingId);
			if (timingNode == null)
				continue;
			byte[] timingData = new byte[timingNode.__n4e07408562bedb8b60ce05c1()];
			timingNode.__n5feceb66ffc86f38d952786c(0, timingData);
			SequenceNode timingCopy = new SequenceNode(target, 2022, 0, timingData.Length, timingData);
			timingCopy.__n4e07408562bedb8b60ce05c1(timingNode.Packed);
			timingBlock.bfk.Add(timingCopy);
			ChecksumRecord2 timingChecksum = timingBlock.dqi();
			// Example: a checksum value of 9 becomes 10, which numbers the copied node; the timing
			// record then takes the copy's syz() value.
			uint timingNext = timingChecksum.StoredValue() + 1u;
			timingChecksum.__n5feceb66ffc86f38d952786c(timingNext);
			timingCopy.__n5feceb66ffc86f38d952786c((int)timingNext);
			timing.__n4e07408562bedb8b60ce05c1((uint)timingCopy.syz());
		}
	}
}
