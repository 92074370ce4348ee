/*
 * Container of record type 61443 whose first item is expected to be a SlideTiming. Each GetFirst
 * accessor casts item 0 and returns one of its parts. When that item's notes record exists, its
 * hidden flag chooses how the items are both written and sized, which keeps the written length
 * equal to GetSize.
 */
using System.IO;

internal class ShapeContainer : ComponentContainer
{
	internal ShapeContainer() : base(61443)
	{
	}

	/// <summary>
	/// Keeps only item 0 and drops everything after it.
	/// </summary>
	internal void TrimToFirst()
	{
		GetItems().RemoveRange(1, GetItems().Count - 1);
	}

	/// <summary>
	/// Counts SlideTiming records at every nesting depth, not just direct children.
	/// </summary>
	internal int CountShapes()
	{
		return CountByType(typeof(SlideTiming));
	}

	internal BoundsRecord5 GetFirstTextBody()
	{
		return ((SlideTiming)GetItems()[0]).GetTheme();
	}

	internal BoundsRecord3 GetFirstStyle()
	{
		return ((SlideTiming)GetItems()[0]).GetLayout();
	}

	internal ChildListRecord GetFirstGeometry()
	{
		return ((SlideTiming)GetItems()[0]).GetFonts();
	}

	internal RecordList GetFirstPosition()
	{
		return ((SlideTiming)GetItems()[0]).GetSlide();
	}

	internal ShapeIdListRecord GetFirstFrame()
	{
		return ((SlideTiming)GetItems()[0]).GetNotes();
	}

	internal BoundsRecord4 GetFirstLine()
	{
		return ((SlideTiming)GetItems()[0]).GetTransition();
	}

	internal FlaggedRecord2 GetFirstHyperlink()
	{
		return ((SlideTiming)GetItems()[0]).GetTimeline();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		if (GetFirstFrame() != null)
		{
			GetItems().SerializeItems(writer, GetFirstFrame().IsHidden());
			return;
		}

		GetItems().Serialize(writer);
	}

	/// <summary>
	/// Uses the same condition as WriteContent, so the reported size matches the bytes actually
	/// written.
	/// </summary>
	internal override int GetSize()
	{
		if (GetFirstFrame() != null)
		{
			return 8 + GetItems().CalculateSerializedSize(GetFirstFrame().IsHidden());
		}

		return 8 + GetItems().GetSerializedSize();
	}
}
