using System;
using System.Collections;
using System.Drawing;

internal sealed partial class HyperlinkRenderer
{
	internal sealed partial class LineRenderer
	{
		/// <summary>
		/// Glyph items are held as DeferredText and are drawn and then emptied by Render, or
		/// emptied without drawing by Clear.
		/// </summary>
		private ArrayList glyphItems = new ArrayList();

		/// <summary>
		/// Draws the items in reverse list order, side by side, starting from the first item's left
		/// edge. In right-to-left mode drawing starts from that item's right edge and each item is
		/// placed to the left of the previous one. Each item keeps its own Y and size. Example,
		/// left to right, with items [A(X=10,w=5), B(w=7)]: B is drawn at 10, then A at 17. Right
		/// to left: x starts at 15, B is drawn at 8, then A at 3.
		/// </summary>
		public void Render(ShapeRenderer3 page, HyperlinkRenderer renderer, bool rightToLeft)
		{
			if (renderer == null || page == null)
			{
				return;
			}
			if (glyphItems.Count < 1)
			{
				return;
			}
			RectangleF first = ((DeferredText)glyphItems[0]).Bounds();
			float x = first.X;
			if (rightToLeft)
			{
				x = first.X + first.Width;
			}
			for (int i = glyphItems.Count - 1; i >= 0; i--)
			{
				DeferredText item = (DeferredText)glyphItems[i];
				RectangleF bounds = item.Bounds();
				if (rightToLeft)
				{
					x -= bounds.Width;
				}
				RectangleF target = new RectangleF(new PointF(x, bounds.Y), bounds.Size);
				renderer.DrawWrappedText(page, item.Text(), target, item.Format());
				if (!rightToLeft)
				{
					x += bounds.Width;
				}
			}
			glyphItems.Clear();
			// Drawing empties the list and resets the flag that IsDirty reports, the same as
			// Clear.
			nop = false;
		}

		public void Clear()
		{
			glyphItems.Clear();
			nop = false;
		}

		public bool IsDirty()
		{
			return nop;
		}
	}

	/// <summary>
	/// A cursor is a (range index, char offset) position inside one paragraph's text ranges.
	/// Equality and ordering only work between cursors that share the same ParagraphTextMap.
	/// </summary>
	internal struct RunCursor : IComparable
	{
		private ParagraphTextMap holder;

		public int ParagraphIndex;

		public int CharOffset;

		/// <summary>
		/// Leading empty ranges are skipped, except the last one, so a new cursor rests on real
		/// text. Normalize then carries an offset that is too large or negative into the
		/// neighbouring ranges.
		/// </summary>
		public RunCursor(ParagraphTextMap map, int rangeIndex, int offset)
		{
			holder = map;
			ParagraphIndex = rangeIndex;
			CharOffset = offset;
			while (ParagraphIndex < Paragraph().TextRanges.Count - 1 && Range().TextInternal.Length == 0)
			{
				ParagraphIndex++;
			}
			Normalize();
		}

		public Spire.Presentation.TextParagraph Paragraph()
		{
			return holder.Paragraph();
		}

		public ParagraphTextMap Container()
		{
			return holder;
		}

		public Spire.Presentation.TextRange Range()
		{
			if (holder.Paragraph() != null)
			{
				return holder.Paragraph().TextRanges[ParagraphIndex];
			}
			return null;
		}

		public char CurrentChar()
		{
			if (CharOffset < 0)
			{
				return '\0';
			}
			Spire.Presentation.TextRange range = Range();
			if (range == null)
			{
				return '\0';
			}
			if (CharOffset >= range.TextInternal.Length)
			{
				return '\0';
			}
			return range.TextInternal[CharOffset];
		}

		public bool IsStart()
		{
			return ParagraphIndex == 0 && CharOffset == 0;
		}

		public int AbsoluteOffset()
		{
			// RangeOffsets holds each range's start within the flattened paragraph text, so this
			// gives the position in that flat text.
			return holder.RangeOffsets[ParagraphIndex] + CharOffset;
		}

		/// <summary>
		/// An index past EncodedBytes yields 0, so every flag below reads as clear there.
		/// </summary>
		public byte StyleByte()
		{
			int index = holder.RangeOffsets[ParagraphIndex] + CharOffset;
			if (index < holder.EncodedBytes.Length)
			{
				return holder.EncodedBytes[index];
			}
			return 0;
		}

		/// <summary>
		/// The style byte layout is bit 0 hidden, bit 1 locked, bits 2-3 alignment and bits 4-5
		/// direction. Example: 0x16 gives not hidden, locked, alignment 1, direction 1.
		/// </summary>
		public bool IsHidden()
		{
			return (StyleByte() & 1) != 0;
		}

		public bool IsLocked()
		{
			return (StyleByte() & 2) != 0;
		}

		public byte Alignment()
		{
			return (byte)((StyleByte() >> 2) & 3);
		}

		public byte Direction()
		{
			return (byte)((StyleByte() >> 4) & 3);
		}

		/// <summary>
		/// This is true for chars U+F000 to U+F0FF, which sit in the Unicode private use area.
		/// </summary>
		public bool IsSymbolChar()
		{
			return (CurrentChar() & 0xFF00) == 0xF000;
		}

		public CharClassifier.FontKind CharClass()
		{
			return CharClassifier.rgf(CurrentChar());
		}

		public bool IsHyphen()
		{
			char c = CurrentChar();
			if (c == '\u2013' || c == '\u2014')
			{
				return true;
			}
			return c == '-';
		}

		private int NextRangeIndex()
		{
			if (Paragraph() == null)
			{
				return ParagraphIndex;
			}
			if (ParagraphIndex >= Paragraph().TextRanges.Count - 1)
			{
				return ParagraphIndex;
			}
			return ParagraphIndex + 1;
		}

		private int PreviousRangeIndex()
		{
			if (ParagraphIndex > 0)
			{
				return ParagraphIndex - 1;
			}
			return 0;
		}

		/// <summary>
		/// Negative offsets borrow lengths from earlier ranges, and overflow carries into later
		/// ranges. Before range 0 the offset clamps to -1, the before-start position. Past the last
		/// range it clamps to that range's end. With range lengths [3,4]: (0,5) becomes (1,2),
		/// (1,9) becomes (1,4), (1,-2) becomes (0,1), and (0,-5) becomes (0,-1).
		/// </summary>
		private void Normalize()
		{
			while (CharOffset < 0)
			{
				if (PreviousRangeIndex() >= ParagraphIndex)
				{
					CharOffset = -1;
					break;
				}
				ParagraphIndex--;
				CharOffset += Range().TextInternal.Length;
			}
			while (NextRangeIndex() > ParagraphIndex && CharOffset >= Range().TextInternal.Length)
			{
				CharOffset -= Range().TextInternal.Length;
				ParagraphIndex++;
			}
			if (NextRangeIndex() <= ParagraphIndex && CharOffset >= Range().TextInternal.Length)
			{
				ParagraphIndex = Paragraph().TextRanges.Count - 1;
				CharOffset = Range().TextInternal.Length;
			}
		}

		public static RunCursor Plus(RunCursor cursor, int count)
		{
			RunCursor result = new RunCursor(cursor.holder, cursor.ParagraphIndex, cursor.CharOffset + count);
			result.Normalize();
			return result;
		}

		public static RunCursor Minus(RunCursor cursor, int count)
		{
			RunCursor result = new RunCursor(cursor.holder, cursor.ParagraphIndex, cursor.CharOffset - count);
			result.Normalize();
			return result;
		}

		/// <summary>
		/// Both cursors are normalized first, so equivalent spellings of the same spot compare
		/// equal. Cursors on different maps throw. The result orders by range index first, then by
		/// offset.
		/// </summary>
		public int ComparePosition(RunCursor other)
		{
			if ((object)holder != (object)other.holder)
			{
				throw new Exception("");
			}
			Normalize();
			other.Normalize();
			if (ParagraphIndex != other.ParagraphIndex)
			{
				if (ParagraphIndex >= other.ParagraphIndex)
				{
					return 1;
				}
				return -1;
			}
			if (CharOffset != other.CharOffset)
			{
				if (CharOffset >= other.CharOffset)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		public bool IsSamePosition(RunCursor other)
		{
			if ((object)holder != (object)other.holder)
			{
				throw new Exception("");
			}
			Normalize();
			other.Normalize();
			if (ParagraphIndex != other.ParagraphIndex)
			{
				return false;
			}
			return CharOffset == other.CharOffset;
		}

		/// <summary>
		/// Returns the signed character count of first minus second. The later cursor is swapped
		/// into first, and the lengths of the ranges in between are summed. With lengths [3,4],
		/// first (1,2) and second (0,1) give 2-1+3 = 4.
		/// </summary>
		public static int CharDistance(RunCursor first, RunCursor second)
		{
			int comparison = first.ComparePosition(second);
			if (comparison < 0)
			{
				RunCursor swap = first;
				first = second;
				second = swap;
			}
			int distance = first.CharOffset - second.CharOffset;
			for (int i = second.ParagraphIndex; i < first.ParagraphIndex; i++)
			{
				distance += second.Paragraph().TextRanges[i].TextInternal.Length;
			}
			if (comparison < 0)
			{
				distance = -distance;
			}
			return distance;
		}

		public void MoveForward(int count)
		{
			CharOffset += count;
			Normalize();
		}

		public void MoveBackward(int count)
		{
			CharOffset -= count;
			Normalize();
		}

		public void StepForward()
		{
			MoveForward(1);
		}

		public void StepBackward()
		{
			MoveBackward(1);
		}

		public static RunCursor Next(RunCursor cursor)
		{
			return Plus(cursor, 1);
		}

		public static RunCursor Previous(RunCursor cursor)
		{
			return Minus(cursor, 1);
		}

		public override bool Equals(object obj)
		{
			if (obj is RunCursor)
			{
				return ComparePosition((RunCursor)obj) == 0;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return holder.Paragraph().GetHashCode() + (ParagraphIndex << 16) + (ParagraphIndex >> 16) + CharOffset;
		}

		public static bool IsEqual(RunCursor left, RunCursor right)
		{
			return left.IsSamePosition(right);
		}

		public static bool IsNotEqual(RunCursor left, RunCursor right)
		{
			return !left.IsSamePosition(right);
		}

		public static bool IsBefore(RunCursor left, RunCursor right)
		{
			return left.ComparePosition(right) < 0;
		}

		public static bool IsAfter(RunCursor left, RunCursor right)
		{
			return left.ComparePosition(right) > 0;
		}

		public static bool IsNotAfter(RunCursor left, RunCursor right)
		{
			return left.ComparePosition(right) <= 0;
		}

		public static bool IsNotBefore(RunCursor left, RunCursor right)
		{
			return left.ComparePosition(right) >= 0;
		}

		internal static RunCursor StartOf(ParagraphTextMap map)
		{
			return new RunCursor(map, 0, 0);
		}

		internal static RunCursor EndOf(ParagraphTextMap map)
		{
			Spire.Presentation.TextParagraph paragraph = map.Paragraph();
			if (paragraph.TextRanges.Count < 1)
			{
				return StartOf(map);
			}
			int last = paragraph.TextRanges.Count - 1;
			return new RunCursor(map, last, paragraph.TextRanges[last].TextInternal.Length);
		}

		internal static RunCursor BeforeEnd(ParagraphTextMap map)
		{
			return Minus(EndOf(map), 1);
		}

		internal static RunCursor BeforeStart(ParagraphTextMap map)
		{
			return new RunCursor(map, 0, -1);
		}

		/// <summary>
		/// When a paragraph exists, this returns the paragraph's end position rather than this
		/// position. Otherwise it returns this cursor unchanged.
		/// </summary>
		internal RunCursor Normalized()
		{
			if (Paragraph() != null)
			{
				return EndOf(holder);
			}
			return this;
		}

		internal RunCursor RangeEnd()
		{
			return new RunCursor(holder, ParagraphIndex, Range().TextInternal.Length);
		}

		internal RunCursor RangeStart()
		{
			return new RunCursor(holder, ParagraphIndex, 0);
		}

		public static string ExtractText(RunCursor start, RunCursor end)
		{
			if (IsEqual(start, end))
			{
				return "";
			}
			// End must not precede start, because the distance sizes the buffer.
			char[] chars = new char[CharDistance(end, start)];
			int count = 0;
			while (IsNotEqual(start, end))
			{
				chars[count++] = start.CurrentChar();
				start.StepForward();
			}
			return new string(chars);
		}

		/// <summary>
		/// Takes the longest run from start that shares its char class and hidden flag, stopping at
		/// end. start is left on the run's end so the caller can keep scanning.
		/// </summary>
		public static string ExtractText(ref RunCursor start, RunCursor end, out CharClassifier.FontKind kind, bool option)
		{
			if (IsEqual(start, end))
			{
				kind = default(CharClassifier.FontKind);
				return "";
			}
			kind = start.CharClass();
			RunCursor origin = start;
			RunCursor boundary = start;
			bool hidden = origin.IsHidden();
			do
			{
				boundary.StepForward();
			}
			while (boundary.CharClass() == kind && IsNotEqual(boundary, end) && boundary.IsHidden() == hidden);
			RunCursor last = Minus(boundary, 1);
			byte direction = last.Direction();
			// If the run's last char has odd direction bits, the run grows forward until a char
			// with even bits appears. That char is included in the run.
			if ((direction & 1) != 0)
			{
				do
				{
					last.StepForward();
					direction = last.Direction();
				}
				while ((direction & 1) != 0);
				boundary = Plus(last, 1);
			}
			char[] chars = new char[CharDistance(boundary, start)];
			int count = 0;
			while (IsNotEqual(start, boundary))
			{
				char c = start.CurrentChar();
				// When rgk reports true for c, the char after c is skipped. If c is the last char
				// before the boundary, c itself is dropped.
				if (CharClassifier.rgk(c))
				{
					start.StepForward();
					if (IsEqual(start, boundary))
					{
						break;
					}
				}
				chars[count++] = c;
				start.StepForward();
			}
			// The origin's absolute offset lets rga line the chars up with their style bytes.
			return CharClassifier.rga(chars, count, origin.Container().EncodedBytes, origin.AbsoluteOffset());
		}

		int IComparable.CompareTo(object obj)
		{
			return ComparePosition((RunCursor)obj);
		}
	}

	internal struct PositionOffset
	{
		public RunCursor Position;

		public float Offset;

		public PositionOffset(RunCursor position, float offset)
		{
			Position = position;
			Offset = offset;
		}
	}

	internal sealed class LayoutState
	{
		internal Spire.Presentation.TextParagraph Paragraph;

		internal ParagraphTextMap Source;

		internal RunCursor Start;

		internal RunCursor End;

		internal float Left;

		internal float Top;

		internal float Right;

		internal float Bottom;

		internal float TotalWidth;

		internal float Ratio;

		internal float Remaining;

		internal float Trailing;

		internal PositionOffset[] Offsets;

		internal bool IsLastLine;

		internal LayoutState(ParagraphTextMap source, RunCursor start, RunCursor end, float left, float top, float right, float bottom, float totalWidth, float trailing, PositionOffset[] offsets, bool isLastLine)
		{
			Source = source;
			Paragraph = source.Paragraph();
			Start = start;
			End = end;
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
			TotalWidth = totalWidth;
			// Example: a total width of 100 and a trailing width of 20 give Remaining 80 and Ratio
			// 0.8. A zero total gives Ratio 0 instead of NaN.
			Remaining = totalWidth - trailing;
			if (TotalWidth == 0f)
			{
				Ratio = 0f;
			}
			else
			{
				Ratio = Remaining / TotalWidth;
			}
			Trailing = trailing;
			Offsets = offsets;
			IsLastLine = isLastLine;
		}

		/// <summary>
		/// RightEdge minus LeftEdge always equals TotalWidth. With Top 50 and the numbers above,
		/// the edges are -30 and 70.
		/// </summary>
		internal float LeftEdge()
		{
			return Top - Remaining;
		}

		internal float RightEdge()
		{
			return Top + Trailing;
		}
	}

	/// <summary>
	/// Widths form steps: each code in the ascending charCodes array starts a span that shares one
	/// width, up to the next code.
	/// </summary>
	private class CharWidthTable
	{
		private int[] charCodes;

		private float[] widths;

		public CharWidthTable(int[] charCodes, float[] widths)
		{
			this.charCodes = charCodes;
			this.widths = widths;
		}

		public float GetWidth(char c)
		{
			int index = Array.BinarySearch(charCodes, (int)c);
			if (index < 0)
			{
				// A miss picks the entry for the largest code below c. With codes [0,128,256] and
				// c=200, the miss gives ~2, which maps to index 1. The first code must not exceed
				// any char looked up, or the index becomes -1.
				index = ~index - 1;
			}
			return widths[index];
		}

		/// <summary>
		/// Reads the longest run of chars that share one width and advances index past it. NaN
		/// widths are grouped with each other explicitly, because NaN never equals itself. At the
		/// end of the text it returns an empty string.
		/// </summary>
		public string ReadWord(string text, ref int index)
		{
			int begin = index;
			if (index >= text.Length)
			{
				return "";
			}
			float width = GetWidth(text[index]);
			index++;
			if (float.IsNaN(width))
			{
				while (index < text.Length && float.IsNaN(GetWidth(text[index])))
				{
					index++;
				}
			}
			else
			{
				while (index < text.Length && width == GetWidth(text[index]))
				{
					index++;
				}
			}
			// A run covering the whole text returns the original string without copying it.
			if (begin == 0 && index == text.Length)
			{
				return text;
			}
			return text.Substring(begin, index - begin);
		}
	}

	/// <summary>
	/// A span of text, given by start and length, paired with the style used to measure or draw it.
	/// </summary>
	private class FontRun
	{
		internal string text;

		internal int start;

		internal int length;

		internal TextStyle2 font;

		internal FontRun(string text, int start, int length, TextStyle2 font)
		{
			this.text = text;
			this.start = start;
			this.length = length;
			this.font = font;
		}
	}

	private delegate string IndexFormatter(int value);

	[Flags]
	private enum RunFlags : byte
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Strikethrough = 8
	}
}
