/*
 * Holds a cell object's text along with its format, font and alignment settings, plus a list of
 * ParsedToken runs over that text. GetOrAddRun adds runs, ReconcileRuns merges or splits runs that
 * overlap, and SplitIntoSegments sorts them and fills the uncovered stretches with tokens in the
 * base Format up to the end of Text. Most setters call NotifyChanged before assigning, which flags
 * the owner with ChangeFlags.Text. The Text setter also drops every run.
 */
using System.Collections;

internal class FormattedText
{
	private string text;

	private CellFormat6 format;

	private ArrayList runs;

	private bool isModified;

	private FontInfo2 font;

	private int offset;

	private CellObject owner;

	/// <summary>
	/// Stays null until GetStyles first creates it.
	/// </summary>
	internal SettingsStore Styles;

	private int length;

	private AlignmentKind startStyle = AlignmentKind.General;

	private AlignmentKind endStyle = AlignmentKind.Distributed;

	private ReadMode alignment = ReadMode.Normal;

	private FontInfo2 defaultFont = FontInfo2.Regular;

	internal bool Enabled = true;

	internal int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public FontInfo2 Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal FontInfo2 DefaultFont
	{
		get
		{
			return defaultFont;
		}
		set
		{
			defaultFont = value;
		}
	}

	private WorkbookContext Context
	{
		get
		{
			return owner.fkg();
		}
	}

	internal SettingsStore GetStyles()
	{
		if (Styles == null)
		{
			Styles = new SettingsStore();
		}
		return Styles;
	}

	internal FormattedText(CellObject owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Takes every scalar field and the same format reference from source without calling
	/// NotifyChanged. Each source run is matched by its aksr()/akss() pair, so a run already here
	/// with that pair is reused, not duplicated.
	/// </summary>
	internal void CopyFrom(FormattedText source)
	{
		IEnumerator enumerator = default(IEnumerator);
		ParsedToken sourceRun;
		ParsedToken run;
		font = source.font;
		defaultFont = source.defaultFont;
		text = source.text;
		format = source.format;
		startStyle = source.startStyle;
		endStyle = source.endStyle;
		isModified = source.isModified;
		alignment = source.alignment;
		length = source.length;
		offset = source.offset;
		if (source.runs != null && source.runs.Count > 0)
		{
			enumerator = source.runs.GetEnumerator();
			while (enumerator.MoveNext())
			{
				sourceRun = (ParsedToken)enumerator.Current;
				run = GetOrAddRun(sourceRun.aksr(), sourceRun.akss());
				run.aksr(sourceRun);
			}
		}
	}

	internal ReadMode Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			NotifyChanged();
			alignment = value;
		}
	}

	internal AlignmentKind StartStyle
	{
		get
		{
			return startStyle;
		}
		set
		{
			// NotifyChanged fires even for a rejected value. Any value outside these five cases
			// leaves startStyle as it was.
			NotifyChanged();
			switch (value)
			{
			case AlignmentKind.Left:
			case AlignmentKind.Right:
			case AlignmentKind.Bottom:
			case AlignmentKind.General:
			case AlignmentKind.Justify:
				startStyle = value;
				break;
			}
		}
	}

	internal AlignmentKind EndStyle
	{
		get
		{
			return endStyle;
		}
		set
		{
			// As with StartStyle, only the five listed values are stored, but the owner is flagged
			// either way.
			NotifyChanged();
			switch (value)
			{
			case AlignmentKind.None:
			case AlignmentKind.Left:
			case AlignmentKind.Right:
			case AlignmentKind.Bottom:
			case AlignmentKind.Distributed:
				endStyle = value;
				break;
			}
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			NotifyChanged();
			text = value;
			// Runs are cleared here, unlike ReplaceText, which swaps the string and keeps them.
			runs = null;
		}
	}

	internal string Caption
	{
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	internal void ReplaceText(string newText)
	{
		NotifyChanged();
		text = newText;
	}

	internal CellFormat6 Format
	{
		get
		{
			// Created lazily on first read. For Comment and TextBox owners it gets who("", None)
			// and whx(8), and Comment owners also get whr(true).
			if (format == null)
			{
				format = new CellFormat6(Context, null, true);
				if (owner != null && (owner.fky() == ItemKind2.Comment || owner.fky() == ItemKind2.TextBox))
				{
					format.who("", spr8734.None);
					format.whx(8);
					if (owner.fky() == ItemKind2.Comment)
					{
						format.whr(true);
					}
				}
			}
			return format;
		}
		set
		{
			NotifyChanged();
			format = value;
		}
	}

	/// <summary>
	/// Returns the field as it is, so it can be null and never triggers the lazy creation in
	/// Format.
	/// </summary>
	internal CellFormat6 PeekFormat()
	{
		return format;
	}

	internal bool IsModified
	{
		get
		{
			return isModified;
		}
		set
		{
			NotifyChanged();
			isModified = value;
		}
	}

	internal int Length
	{
		get
		{
			// Once a format exists, its whl() wins over the stored length, so the Length setter
			// then has no visible effect.
			if (format != null)
			{
				return format.whl();
			}
			return length;
		}
		set
		{
			NotifyChanged();
			length = value;
		}
	}

	internal void SetLength(int value)
	{
		// Sets the length without calling NotifyChanged, so the owner is not flagged.
		length = value;
	}

	internal ParsedToken GetOrAddRun(int start, int runLength)
	{
		if (runs == null)
		{
			runs = new ArrayList();
		}
		ParsedToken run;
		// Linear search for a run with exactly this start and length. Overlapping runs with other
		// bounds are not matched here.
		for (int i = 0; i < runs.Count; i++)
		{
			run = (ParsedToken)runs[i];
			if (run.akss() == runLength && run.aksr() == start)
			{
				return run;
			}
		}
		run = new ParsedToken(start, runLength, Context, true);
		// Reads the field rather than Format, so a new run inherits whx and wio only if a format
		// already exists.
		if (format != null)
		{
			run.akst().whx(format);
			run.akst().wio();
		}
		runs.Add(run);
		return run;
	}

	/// <summary>
	/// Expects runs to be non-null, as GetOrAddRun leaves it. Each run is compared with every later
	/// run. A pair is skipped when the earlier-starting span ends at or before the other begins.
	/// Otherwise their formats are combined into a new CellFormat6 through whx then whj, and any
	/// leftover span becomes a tail token.
	/// </summary>
	internal void ReconcileRuns()
	{
		ParsedToken run = null;
		for (int i = 0; i < runs.Count; i++)
		{
			run = (ParsedToken)runs[i];
			bool removed = false;
			for (int j = i + 1; j < runs.Count; j++)
			{
				ParsedToken other = (ParsedToken)runs[j];
				if (run.aksr() > other.aksr())
				{
					if (other.aksr() + other.akss() <= run.aksr())
					{
						continue;
					}
					int runEnd = run.aksr() + run.akss();
					int otherEnd = other.aksr() + other.akss();
					other.aksr(other.aksr() - run.aksr());
					CellFormat6 tailFormat = run.akst();
					CellFormat6 merged = new CellFormat6(run.akso, null, true);
					merged.whx(run.akst());
					merged.whj(other.akst());
					run.aksr(merged);
					if (runEnd > otherEnd)
					{
						int swap = otherEnd;
						otherEnd = runEnd;
						runEnd = swap;
						tailFormat = other.akst();
					}
					run.aksr(runEnd - run.aksr());
					if (runEnd != otherEnd)
					{
						ParsedToken tail = new ParsedToken(runEnd, otherEnd - runEnd, run.akso, true);
						tail.aksr(tailFormat);
						runs.Insert(j + 1, tail);
						j++;
					}
				}
				else
				{
					// Touching spans are not overlap: a run at 0 with akss 5 and another at 5 give
					// 0+5<=5, so the pair is skipped.
					if (run.aksr() + run.akss() <= other.aksr())
					{
						continue;
					}
					// When whl reports the formats match, run absorbs other's span and other is
					// removed. j is decremented so the loop rechecks the same index.
					if (run.akst().whl(other.akst()))
					{
						if (run.aksr() + run.akss() < other.aksr() + other.akss())
						{
							run.aksr(other.aksr() + other.akss() - run.akss());
						}
						runs.RemoveAt(j--);
						continue;
					}
					int runEnd = run.aksr() + run.akss();
					int otherEnd = other.aksr() + other.akss();
					if (other.aksr() == run.aksr())
					{
						if (!removed)
						{
							runs.RemoveAt(i);
							i--;
							j--;
							removed = true;
						}
					}
					else
					{
						run.aksr(other.aksr() - run.aksr());
					}
					CellFormat6 merged = new CellFormat6(run.akso, null, true);
					merged.whx(run.akst());
					merged.whj(other.akst());
					CellFormat6 tailFormat = other.akst();
					if (runEnd > otherEnd)
					{
						int swap = runEnd;
						runEnd = otherEnd;
						otherEnd = swap;
						tailFormat = run.akst();
					}
					other.aksr(runEnd - other.aksr());
					other.aksr(merged);
					if (otherEnd != runEnd)
					{
						ParsedToken tail = new ParsedToken(runEnd, otherEnd - runEnd, run.akso, true);
						tail.aksr(tailFormat);
						runs.Insert(j + 1, tail);
						// Steps past the inserted tail so it is not compared again against the
						// current run.
						j++;
					}
				}
			}
		}
	}

	internal ArrayList Runs
	{
		get
		{
			return runs;
		}
		set
		{
			NotifyChanged();
			runs = value;
		}
	}

	internal bool HasRuns
	{
		get
		{
			if (Runs != null && Runs.Count > 0)
			{
				return true;
			}
			return false;
		}
	}

	internal ArrayList SplitIntoSegments()
	{
		if (!HasRuns)
		{
			return null;
		}
		bool swapped = false;
		// Bubble sort by aksr(), ascending. It stops early once a pass makes no swap.
		for (int i = 0; i < runs.Count; i++)
		{
			swapped = false;
			for (int j = runs.Count - 2; j >= i; j--)
			{
				ParsedToken next = (ParsedToken)runs[j + 1];
				ParsedToken current = (ParsedToken)runs[j];
				if (next.aksr() < current.aksr())
				{
					runs[j + 1] = current;
					runs[j] = next;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		ArrayList segments = new ArrayList();
		int position = 0;
		CellFormat6 baseFormat = Format;
		// Example with Text of length 12, run A at 2 with akss 3 and run B at 8 with akss 1: this
		// gives a gap 0–2, A, a gap at 5 of length 3, B, then a tail at 9 of length 3.
		for (int i = 0; i < runs.Count; i++)
		{
			ParsedToken run = (ParsedToken)runs[i];
			if (run.aksr() != position)
			{
				ParsedToken gap = new ParsedToken(position, run.aksr() - position, Context, true);
				gap.akst().whx(baseFormat);
				segments.Add(gap);
			}
			segments.Add(run);
			position = run.aksr() + run.akss();
		}
		string value = Text;
		if (position < value.Length)
		{
			ParsedToken tail = new ParsedToken(position, value.Length - position, Context, true);
			tail.akst().whx(baseFormat);
			segments.Add(tail);
		}
		return segments;
	}

	internal void NotifyChanged()
	{
		// Without an owner the change goes unreported.
		if (owner != null)
		{
			owner.fiv(ChangeFlags.Text);
		}
	}
}
