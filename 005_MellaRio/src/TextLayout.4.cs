/*
 * Holds a piece of formatted text for an owner: its string, a base format, alignment, line, indent
 * and colour settings, and a list of CellRange2 runs that give parts of the text their own format.
 * Most setters call MarkDirty first, which tells the owner through Detach that this layout
 * changed. Runs are added through GetSegment, MergeSegments splits overlapping runs, and
 * BuildSegments sorts them and fills the stretches no run covers with the base format. Setting
 * Text drops all runs, while SetText keeps them.
 */
using System;
using System.Collections;

internal partial class TextLayout
{
	private string text;

	private CellFormat9 format;

	/// <summary>
	/// Runs of CellRange2, each read as start ᜁ(), length ᜀ() and format ᜂ(); null until the first
	/// GetSegment call.
	/// </summary>
	private ArrayList segments;

	private bool wrapped = false;

	private AlignKind foreground;

	private int depth;

	private sprẤ owner;

	private FillStyle leftLine = FillStyle.ᜇ;

	private FillStyle topLine = FillStyle.ᜉ;

	private Alignment4 verticalAlignment = Alignment4.ᜂ;

	internal EdgeStyle Border;

	private int indent;

	private AlignKind background = AlignKind.ᜂ;

	internal bool Visible = true;

	internal int Depth()
	{
		return depth;
	}

	internal void Depth(int value)
	{
		depth = value;
	}

	public AlignKind Foreground()
	{
		return foreground;
	}

	public void Foreground(AlignKind value)
	{
		foreground = value;
	}

	internal AlignKind Background()
	{
		return background;
	}

	internal void Background(AlignKind value)
	{
		background = value;
	}

	private WorkbookContext4 Context()
	{
		return owner.SourceInfo();
	}

	internal EdgeStyle EnsureBorder()
	{
		if (Border == null)
		{
			Border = new EdgeStyle();
		}
		return Border;
	}

	internal TextLayout(sprẤ owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Copies settings and runs but not Border, Visible or the owner, and keeps any runs this
	/// layout already has. Each source run goes through GetSegment, so a run with the same start
	/// and length is reused rather than added twice.
	/// </summary>
	internal void CopyFrom(TextLayout source)
	{
		foreground = source.foreground;
		background = source.background;
		text = source.text;
		format = source.format;
		leftLine = source.leftLine;
		topLine = source.topLine;
		wrapped = source.wrapped;
		verticalAlignment = source.verticalAlignment;
		indent = source.indent;
		depth = source.depth;
		if (source.segments != null)
		{
			if (source.segments.Count != 0)
			{
				IEnumerator enumerator = source.segments.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						CellRange2 sourceSegment = (CellRange2)enumerator.Current;
						CellRange2 copy = GetSegment(sourceSegment.ᜁ(), sourceSegment.ᜀ());
						copy.ᜀ(sourceSegment);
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
			}
		}
	}

	internal Alignment4 VerticalAlignment()
	{
		return verticalAlignment;
	}

	internal void VerticalAlignment(Alignment4 value)
	{
		MarkDirty();
		verticalAlignment = value;
	}

	internal FillStyle LeftLine()
	{
		return leftLine;
	}

	internal void LeftLine(FillStyle value)
	{
		MarkDirty();
		// Only the five listed values are stored; the other three listed, and any unlisted value,
		// leave leftLine unchanged, yet MarkDirty has already run.
		switch (value)
		{
		case FillStyle.ᜁ:
		case FillStyle.ᜃ:
		case FillStyle.ᜆ:
		case FillStyle.ᜇ:
		case FillStyle.ᜈ:
			leftLine = value;
			break;
		case FillStyle.ᜂ:
		case FillStyle.ᜄ:
		case FillStyle.ᜅ:
			break;
		}
	}

	internal FillStyle TopLine()
	{
		return topLine;
	}

	internal void TopLine(FillStyle value)
	{
		MarkDirty();
		switch (value)
		{
		case FillStyle.ᜀ:
		case FillStyle.ᜁ:
		case FillStyle.ᜃ:
		case FillStyle.ᜆ:
		case FillStyle.ᜉ:
			topLine = value;
			break;
		case FillStyle.ᜂ:
		case FillStyle.ᜄ:
		case FillStyle.ᜅ:
			break;
		}
	}

	internal string Text()
	{
		return text;
	}

	/// <summary>
	/// Clearing the runs keeps stale offsets from pointing into the new string.
	/// </summary>
	internal void Text(string value)
	{
		MarkDirty();
		text = value;
		segments = null;
	}

	internal string Caption()
	{
		return string.Empty;
	}

	internal void Caption(string value)
	{
	}

	internal void SetText(string value)
	{
		MarkDirty();
		text = value;
	}

	/// <summary>
	/// Creates the base format on first use; a comment owner gets extra defaults, among them the
	/// value 8.
	/// </summary>
	internal CellFormat9 Format()
	{
		if (format == null)
		{
			format = new CellFormat9(Context(), null, true);
			if (owner != null && owner.GetState() == RecordKind2.Comment)
			{
				format.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), SpanKind.ᜀ);
				format.ᜄ(8);
				format.ᜄ(true);
			}
		}
		return format;
	}

	internal void Format(CellFormat9 value)
	{
		MarkDirty();
		format = value;
	}

	internal CellFormat9 GetFormat()
	{
		return format;
	}

	internal bool Wrapped()
	{
		return wrapped;
	}

	internal void Wrapped(bool value)
	{
		MarkDirty();
		wrapped = value;
	}

	internal int Indent()
	{
		// Once a format exists, its lie() value is returned, not the stored indent.
		if (format != null)
		{
			return format.lie();
		}
		return indent;
	}

	internal void Indent(int value)
	{
		MarkDirty();
		indent = value;
	}

	/// <summary>
	/// Sets the indent without MarkDirty, so the owner is not told.
	/// </summary>
	internal void SetIndentDirect(int value)
	{
		indent = value;
	}

	/// <summary>
	/// Returns the run with exactly this start and length if there is one; otherwise adds a new
	/// one, which takes the base format when that exists.
	/// </summary>
	internal CellRange2 GetSegment(int start, int length)
	{
		if (segments == null)
		{
			segments = new ArrayList();
		}
		for (int i = 0; i < segments.Count; i++)
		{
			CellRange2 existing = (CellRange2)segments[i];
			if (existing.ᜁ() == start && existing.ᜀ() == length)
			{
				return existing;
			}
		}
		CellRange2 segment = new CellRange2(start, length, Context(), true);
		if (format != null)
		{
			segment.ᜂ().ᜀ(format);
			segment.ᜂ().ᜀ();
		}
		segments.Add(segment);
		return segment;
	}

	/// <summary>
	/// Splits overlapping runs so that no two cover the same character. The shared stretch takes a
	/// format built from both runs, and a leftover tail becomes a new run inserted after j.
	/// Example: current [5,10) and next [2,8) leave next at [2,5), current at [5,8) with the merged
	/// format, and a tail [8,10).
	/// </summary>
	internal void MergeSegments()
	{
		for (int i = 0; i < segments.Count; i++)
		{
			CellRange2 current = (CellRange2)segments[i];
			bool removed = false;
			for (int j = i + 1; j < segments.Count; j++)
			{
				CellRange2 next = (CellRange2)segments[j];
				if (current.ᜁ() > next.ᜁ())
				{
					if (next.ᜁ() + next.ᜀ() <= current.ᜁ())
					{
						continue;
					}
					int low = current.ᜁ() + current.ᜀ();
					int high = next.ᜁ() + next.ᜀ();
					next.ᜀ(next.ᜁ() - current.ᜁ());
					CellFormat9 tailFormat = current.ᜂ();
					CellFormat9 merged = new CellFormat9(current.rqv, null, true);
					merged.ᜀ(current.ᜂ());
					merged.ᜂ(next.ᜂ());
					current.ᜀ(merged);
					if (low > high)
					{
						int swap = high;
						high = low;
						low = swap;
						tailFormat = next.ᜂ();
					}
					current.ᜀ(low - current.ᜁ());
					if (low != high)
					{
						CellRange2 tail = new CellRange2(low, high - low, current.rqv, true);
						tail.ᜀ(tailFormat);
						segments.Insert(j + 1, tail);
						j++;
					}
				}
				else
				{
					if (current.ᜁ() + current.ᜀ() <= next.ᜁ())
					{
						continue;
					}
					// Runs whose formats satisfy ᜅ are combined into current; next is removed, and
					// j-- revisits the index it held.
					if (current.ᜂ().ᜅ(next.ᜂ()))
					{
						if (current.ᜁ() + current.ᜀ() < next.ᜁ() + next.ᜀ())
						{
							current.ᜀ(next.ᜁ() + next.ᜀ() - current.ᜀ());
						}
						segments.RemoveAt(j--);
						continue;
					}
					int low = current.ᜁ() + current.ᜀ();
					int high = next.ᜁ() + next.ᜀ();
					// When both runs start at the same place, current is removed once; the flag
					// stops a second removal, and i-- and j-- keep both indexes on the shifted
					// list.
					if (next.ᜁ() != current.ᜁ())
					{
						current.ᜀ(next.ᜁ() - current.ᜁ());
					}
					else if (!removed)
					{
						segments.RemoveAt(i);
						i--;
						j--;
						removed = true;
					}
					// Example: current [0,10) and next [4,6) leave current at [0,4), next at [4,6)
					// with the merged format, and a tail [6,10) in current's format.
					CellFormat9 merged = new CellFormat9(current.rqv, null, true);
					merged.ᜀ(current.ᜂ());
					merged.ᜂ(next.ᜂ());
					CellFormat9 tailFormat = next.ᜂ();
					if (low > high)
					{
						int swap = low;
						low = high;
						high = swap;
						tailFormat = current.ᜂ();
					}
					next.ᜀ(low - next.ᜁ());
					next.ᜀ(merged);
					if (high != low)
					{
						CellRange2 tail = new CellRange2(low, high - low, current.rqv, true);
						tail.ᜀ(tailFormat);
						segments.Insert(j + 1, tail);
						j++;
					}
				}
			}
		}
	}

	internal ArrayList Segments()
	{
		return segments;
	}

	internal void Segments(ArrayList value)
	{
		MarkDirty();
		segments = value;
	}

	internal bool HasSegments()
	{
		if (Segments() != null)
		{
			if (Segments().Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sorts the runs in place by start with a bubble sort that stops after a pass with no swaps.
	/// It then returns a new list in which the gaps before, between and after the runs are filled
	/// with base-format ranges. Example: text of length 10 with one run [2,5) gives [0,2), [2,5)
	/// and [5,10).
	/// </summary>
	internal ArrayList BuildSegments()
	{
		if (!HasSegments())
		{
			return null;
		}
		for (int pass = 0; pass < segments.Count; pass++)
		{
			bool swapped = false;
			for (int k = segments.Count - 2; k >= pass; k--)
			{
				CellRange2 later = (CellRange2)segments[k + 1];
				CellRange2 earlier = (CellRange2)segments[k];
				if (later.ᜁ() < earlier.ᜁ())
				{
					segments[k + 1] = earlier;
					segments[k] = later;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		ArrayList result = new ArrayList();
		int position = 0;
		CellFormat9 baseFormat = Format();
		for (int n = 0; n < segments.Count; n++)
		{
			CellRange2 segment = (CellRange2)segments[n];
			if (segment.ᜁ() != position)
			{
				CellRange2 gap = new CellRange2(position, segment.ᜁ() - position, Context(), true);
				gap.ᜂ().ᜀ(baseFormat);
				result.Add(gap);
			}
			result.Add(segment);
			position = segment.ᜁ() + segment.ᜀ();
		}
		string value = Text();
		if (position < value.Length)
		{
			CellRange2 rest = new CellRange2(position, value.Length - position, Context(), true);
			rest.ᜂ().ᜀ(baseFormat);
			result.Add(rest);
		}
		return result;
	}

	/// <summary>
	/// The owner is told through Detach with AttributeKind2.ᜇ; a layout with no owner does nothing.
	/// </summary>
	internal void MarkDirty()
	{
		if (owner != null)
		{
			owner.Detach(AttributeKind2.ᜇ);
		}
	}
}
