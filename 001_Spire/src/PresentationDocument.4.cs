/*
 * Keeps a presentation document's row and column entries and its record tree consistent, and turns
 * the record tree into bytes. Row and column entries whose flagged keys no longer match a column's
 * ZOrder are pruned. Group use counts are recounted from the shape components of every row and
 * column, and unused groups are cleared, with later offsets pulled back by their length. Before
 * the body is sized and written, timeline records whose ids the visitor did not collect are
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class PresentationDocument {
	#region Members

	/// <summary>
	/// Record tree that the lookups, pruning and serialization below read and change.
	/// </summary>
	private AnimationEffectList document;
	#endregion
	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	public ItemCollection Columns() {
		return columns;
	}

	/// <summary>
	/// Rows is backed by the annotations field.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ItemCollection Rows() {
		return annotations;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeGroup4 FirstRowEntry() {
		// Scans the whole list on each call and returns null when no ShapeGroup4 is present;
		// BuildCellIndex calls it once per flagged row.
		for (int i = 0; i < Rows().Count; i++) {
			if ((object)Rows().ItemAt(i) is ShapeGroup4) {
				return (ShapeGroup4)(object)Rows().ItemAt(i);
			}
		}
		return null;
	}

	#endregion

	public void RemoveMarkedEntries()
	{
		int i = 0;
		// Only the first ImageRecordEntry is removed, because of the break; the level reset below
		// runs even when none was found.
		while (i < document.Records.Count)
		{
			if (document.Records[i] is ImageRecordEntry)
			{
				document.Records.RemoveAt(i);
				break;
			}
			i++;
		}

		document.GetMedia().GetLayout().SetLevel(0);
	}

	public void BuildCellIndex() {
		// Used as a set: the ZOrder values are both key and value.
		SortedList seenIds = new SortedList();
		int i;
		for (i = 0; i < Columns().Count; i++)
		{
			seenIds[Columns().ItemAt(i).ZOrder()] = Columns().ItemAt(i).ZOrder();
		}

		// Walks backwards so that RemoveAt does not shift entries still to be visited.
		for (i = Columns().Count - 1; i >= 0; i--)
		{
			// Only keys with the top bit set are checked; for example, 0x80000005 is removed
			// unless some column has ZOrder 0x80000005.
			if ((Columns().ItemAt(i).ColorCount() & 2147483648u) == 0u)
			{
				continue;
			}

			if (!seenIds.ContainsKey(Columns().ItemAt(i).ColorCount()))
			{
				Columns().RemoveAt(i);
			}
		}

		// Rebuilt so that rows are checked only against the columns that survived the pass above.
		seenIds = new SortedList();
		for (i = 0; i < Columns().Count; i++)
		{
			seenIds[Columns().ItemAt(i).ZOrder()] = Columns().ItemAt(i).ZOrder();
		}

		for (i = Rows().Count - 1; i >= 0; i--)
		{
			if ((Rows().ItemAt(i).ColorCount() & 2147483648u) == 0u)
			{
				continue;
			}

			// When no columns are left, a flagged row whose key equals that of the first
			// ShapeGroup4 row is kept.
			if (seenIds.Count == 0 && FirstRowEntry() != null &&
				Rows().ItemAt(i).ColorCount() == FirstRowEntry().ColorCount())
			{
				continue;
			}

			if (!seenIds.ContainsKey(Rows().ItemAt(i).ColorCount()))
			{
				Rows().RemoveAt(i);
			}
		}
	}

	private void UpdateRecordSizes() {
		ContainerNode2 _charts = Presentation().GetMedia();
		ResourceRecord _chart = _charts.FindRecord( 0x40b ) as ResourceRecord;
		if (_chart.Resource().Container() == null)
		{
			return;
		}

		int numGroups = _chart.Resource().Container().GetItems().Count;
		// seen[k] counts the references to group k+1, filled from rows and columns alike.
		int[] seen = new int[numGroups];

		for (int i = 0; i < Rows().Count; i++)
		{
			AccumulateSizes(seen, Rows().ItemAt(i).Host.Components().GetItems());
		}
		for (int i = 0; i < Columns().Count; i++)
		{
			AccumulateSizes(seen, Columns().ItemAt(i).Host.Components().GetItems());
		}

		// A group with no references has its animation entry removed and its header cleared. Every
		// offset past its old position then drops by its length: with pos 100 and len 20, an
		// offset of 150 becomes 130.
		for (int i = seen.Length - 1; i >= 0; i--)
		{
			AnimatedPart g = _chart.Resource().Container().GetItems()[i] as AnimatedPart;
			if (g == null)
			{
				continue;
			}

			if (seen[i] != 0)
			{
				g.Header().UseCount = seen[i];
				continue;
			}

			int pos = g.Header().Offset;
			int len = g.Header().Length;

			// Group ids are 1-based, matching the Flags - 1 indexing in AccumulateSizes.
			AnimationSet().Remove( AnimationSet().FindEntry( i + 1 ) );

			g.Header().Style = 0;
			g.Header().Kind = 0;
			g.Header().Width = 0;
			g.Header().UseCount = 0;
			g.Header().Offset = 0;
			Array.Clear( g.Header().Data, 0, g.Header().Data.Length );
			g.Header().Length = 0;
			g.Header().Marker = 0xff;
			g.Header().Height = 0;
			g.Header().Extra = 0;
			g.Header().Reserved = 0;

			for ( int where = 0; where < _chart.Resource().Container().GetItems().Count; where++ )
			{
				AnimatedPart _graph = _chart.Resource().Container().GetItems()[where] as AnimatedPart;
				if (_graph != null && _graph.Header().Offset > pos)
				{
					_graph.Header().Offset -= len;
				}
			}

			for ( int where = 0; where < AnimationSet().Count; where++ )
			{
				if (AnimationSet().EntryAt(where).Timing.Offset > pos)
				{
					AnimationSet().EntryAt(where).Timing.Offset -= len;
				}
			}
		}
	}


	#region Helpers

	/// <summary>
	/// Recurses into nested ShapeContainers. For each SlideTiming with linked records, it reads the
	/// four records at fixed indices as group references.
	/// </summary>
	static private void AccumulateSizes( int[] counts, SerializedArrayList items )
	{
		for (int i = 0; i < items.Count; i++) {
			if ( items[ i ] is ShapeContainer )
			{
				AccumulateSizes( counts, ( ( ShapeContainer ) items[ i ] ).GetItems() );
			}
			else if ( items[ i ] is SlideTiming )
			{
				RecordList linkedData = ( ( SlideTiming ) items[ i ] ).GetSlide();
				if ( linkedData == null )
				{
					continue;
				}

				int[] checkedRecords = new int[] { 260, 271, 390, 453 };

				for ( int i1 = 0; i1 < checkedRecords.Length; i1++ )
				{
					FlagRecord flagRecord = linkedData.GetRecords()[ checkedRecords[ i1 ] ] as FlagRecord;
					if ( flagRecord != null && flagRecord.Flags() > 0u && flagRecord.Flags() <= counts.Length )
					{
						// A Flags value of 3 increments counts[2]; 0, or any value above
						// counts.Length, is ignored.
						counts[ flagRecord.Flags() - 1u ]++;
					}
				}
			}
		}
	}

	#endregion

	private byte[] SerializeBody()
	{
		document.Version(document.Version() + 1);
		UniqueItemList client = new UniqueItemList();
		document.Accept((RecordVisitor)client);
		// The visitor must collect the referenced ids before CollectRecords uses them to prune the
		// timeline.
		CollectRecords(client);

		// Counted after pruning, so the header describes the records that will actually be
		// written.
		int entryCount = document.CountEntries();
		FileHeaderRecord header = document.FindFirstGroup();
		header.Left(0);
		header.Top(document.ComputeTotalLength());
		header.SetEntryCount(entryCount);

		int _len = document.GetSize();
		byte[] b = new byte[_len];
		int offset = document.Serialize(0, b);
		while (offset < _len)
		{
			b[offset] = 0;
			offset++;
		}

		return b;
	}

	private void CollectRecords(UniqueItemList list)
	{
		ContainerNode2 _charts = document.FindRecord(1000) as ContainerNode2;
		OffsetTableRecord wb = document.FindRecord(0x1772) as OffsetTableRecord;

		if (_charts == null || _charts.GetTimeline() == null)
		{
			return;
		}

		ArrayList _records = _charts.GetTimeline().Records;
		ArrayList _list = list.GetEntries();
		// Walks backwards so that RemoveAt keeps the remaining indices valid.
		for (int i = _records.Count - 1; i >= 0; i--)
		{
			DurationNode evt = _records[i] as DurationNode;
			if (evt == null || evt.GetReference() == null)
			{
				continue;
			}

			bool unreferenced = true;
			uint id = (uint)evt.GetReference().GetId();
			for (int j = 0; j < _list.Count; j++)
			{
				// The collected entries are compared as uint ids.
				if ((uint)_list[j] == id)
				{
					unreferenced = false;
					break;
				}
			}

			if (!unreferenced)
			{
				continue;
			}

			_records.RemoveAt(i);
			// The linked record is removed from the document only when an offset table record
			// exists.
			if (wb == null)
			{
				continue;
			}

			BinaryRecord link = document.FindById(evt.GetReference().GetRecordId());
			if (link != null)
			{
				document.Records.Remove(link);
			}
		}
	}

	private byte[] BuildHeader()
	{
		headerRecord.SetBodySize(document.ComputeBodySize());
		// The extra 8 bytes are a prefix: two 16-bit fields followed by the 32-bit size of the
		// header record.
		int _len = headerRecord.GetSize() + 8;

		byte[] _data = new byte[_len];

		EndianBinaryCodec.WriteInt16At( _data, 0, (short)0 );
		EndianBinaryCodec.WriteInt16At( _data, 2, (short)4086 );

		EndianBinaryCodec.WriteInt32At( _data, 4, headerRecord.GetSize() );
		// The header record is written directly after that 8-byte prefix.
		headerRecord.Serialize( 8, _data );
		return _data;
	}

	public Slide2 FindByKey(uint key)
	{
		// Rows are searched before columns, so a key present in both returns the row.
		for (int i = 0; i < Rows().Count; i++)
		{
			if (Rows().ItemAt(i).ColorCount() == key)
			{
				return Rows().ItemAt(i);
			}
		}

		for (int i = 0; i < Columns().Count; i++)
		{
			if (Columns().ItemAt(i).ColorCount() == key)
			{
				return Columns().ItemAt(i);
			}
		}

		return null;
	}

	public Slide2 FindByTag(int tag)
	{
		// Tags of zero or below never match; only columns are searched.
		if (tag <= 0)
		{
			return null;
		}

		for (int i = 0; i < Columns().Count; i++)
		{
			if (Columns().ItemAt(i).CountImages() == tag)
			{
				return Columns().ItemAt(i);
			}
		}

		return null;
	}

	internal AttributeValue CreateEntry(uint key, ItemKind3 kind, int index)
	{
		// Delegates to ResolveCell with false as its last argument.
		return ResolveCell(key, kind, index, false);
	}
}
