using System;

/// <summary>
/// Defines a place where text can be inserted.
/// </summary>
internal struct TextCursor : IComparable
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="root">Where it's pointing to.</param>
	/// <param name="paraIndex">Index of the run.</param>
	/// <param name="charIndex">Index of the character within the run.</param>
	public TextCursor(LayoutParagraph root, int paraIndex, int charIndex)
	{
		paragraph = root;

		RunIndex = paraIndex;
		CharOffset = charIndex;

		// Skip empty runs.
		while (RunIndex < GetBody().Runs().Count - 1 && GetCurrentRun().Name().Length == 0)
			RunIndex++;

		this.Normalize();
	}


	/// <summary>
	/// Gets the <see cref="Paragraph" /> holding the runs.
	/// </summary>
	public Paragraph GetBody()
	{
		return paragraph.GetBody();
	}


	/// <summary>
	/// Gets root paragraph of the pointer.
	/// </summary>
	public LayoutParagraph GetParagraph()
	{
		return paragraph;
	}


	/// <summary>
	/// Gets the run indexed by this pointer, or null if none exists.
	/// </summary>
	public ShapeStyle4 GetCurrentRun()
	{
		return paragraph.GetBody() != null ? paragraph.GetBody().Runs().GetItem(RunIndex) : null;
	}


	/// <summary>
	/// Gets the character indexed by this pointer, or '\0' if none exists.
	/// </summary>
	public char GetCurrentChar()
	{
		if (CharOffset < 0)
			return '\0';
		if (GetCurrentRun() == null)
			return '\0';
		if (CharOffset >= GetCurrentRun().Name().Length)
			return '\0';
		return GetCurrentRun().Name()[CharOffset];
	}


	/// <summary>
	/// Gets the cumulative character index.
	/// </summary>
	public int GetTextIndex()
	{
		return paragraph.RunStarts[RunIndex] + CharOffset;
	}


	/// <summary>
	/// Gets the character attributes at the pointed location.
	/// </summary>
	public byte GetRawByte()
	{
		int index = paragraph.RunStarts[RunIndex] + CharOffset;
		// Default attributes (index out of range)
		if (index < paragraph.CharAttributes.Length)
			return paragraph.CharAttributes[index];
		return 0;
	}


	/// <summary>
	/// Gets whether bit 0 of the character attributes is set.
	/// </summary>
	public bool HasBitOne()
	{
		return (GetRawByte() & 1) != 0;
	}


	/// <summary>
	/// Gets whether bit 1 of the character attributes is set.
	/// </summary>
	public bool HasBitTwo()
	{
		return (GetRawByte() & 2) != 0;
	}


	/// <summary>
	/// Gets bits 2 and 3 of the character attributes.
	/// </summary>
	public byte GetBitFieldLow()
	{
		return (byte)((GetRawByte() >> 2) & 3);
	}


	/// <summary>
	/// Gets bits 4 and 5 of the character attributes.
	/// </summary>
	public byte GetBitFieldHigh()
	{
		return (byte)((GetRawByte() >> 4) & 3);
	}


	/// <summary>
	/// Gets the character class.
	/// </summary>
	public CharClass GetCharClass()
	{
		return CharClassMap[(uint)GetCurrentChar()];
	}


	/// <summary>
	/// Gets the category (low four bits of the class) of the current character.
	/// </summary>
	public CharClass GetCharCategory()
	{
		return (CharClass)(((byte)CharClassMap[(uint)GetCurrentChar()]) & 0x0F);
	}


	/// <summary>
	/// Gets whether the current character lies in a CJK range.
	/// </summary>
	public bool IsCjk()
	{
		return CharClassMap[(uint)GetCurrentChar()] == CharClass.Cjk;
	}


	/// <summary>
	/// Gets whether the character is any dash.
	/// </summary>
	public bool IsDash()
	{
		char c = GetCurrentChar();
		if (c == '\u2013')
			return true;
		if (c == '\u2014')
			return true;
		return c == '-';
	}


	/// <summary>
	/// Gets the index of the next run, or the current one if there is none.
	/// </summary>
	private int NextRunIndex()
	{
		if (GetBody() == null)
			return RunIndex;
		if (RunIndex >= GetBody().Runs().Count - 1)
			return RunIndex;
		return RunIndex + 1;
	}


	/// <summary>
	/// Gets the index of the previous run, or 0 if there is none.
	/// </summary>
	private int PreviousRunIndex()
	{
		if (RunIndex > 0)
			return RunIndex - 1;
		return 0;
	}


	private void Normalize()
	{
		while (CharOffset < 0)
		{
			if (this.PreviousRunIndex() >= RunIndex)
			{
				CharOffset = -1;
				break;
			}
			RunIndex--;
			CharOffset += GetCurrentRun().Name().Length;
		}

		while (this.NextRunIndex() > RunIndex && CharOffset >= GetCurrentRun().Name().Length)
		{
			CharOffset -= GetCurrentRun().Name().Length;
			RunIndex++;
		}

		if (this.NextRunIndex() > RunIndex)
			return;
		if (CharOffset < GetCurrentRun().Name().Length)
			return;

		RunIndex = GetBody().Runs().Count - 1;
		CharOffset = GetCurrentRun().Name().Length;
	}


	/// <summary>
	/// Moves the pointer right by n UTF-16 characters.
	/// </summary>
	public static TextCursor Advance(TextCursor a, int b)
	{
		TextCursor x = new TextCursor(a.paragraph, a.RunIndex, a.CharOffset + b);
		x.Normalize();
		return x;
	}


	/// <summary>
	/// Moves the pointer left by n UTF-16 characters.
	/// </summary>
	public static TextCursor Retreat(TextCursor a, int b)
	{
		TextCursor x = new TextCursor(a.paragraph, a.RunIndex, a.CharOffset - b);
		x.Normalize();
		return x;
	}


	/// <summary>
	/// Compares this pointer with another one of the same paragraph.
	/// </summary>
	/// <returns>-1 if this &lt; other, +1 if this &gt; other, otherwise 0.</returns>
	public int Compare(TextCursor other)
	{
		if (!object.ReferenceEquals(paragraph, other.paragraph))
			throw new System.Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7));

		this.Normalize();
		other.Normalize();

		if (RunIndex != other.RunIndex)
		{
			if (RunIndex >= other.RunIndex)
				return 1;
			return -1;
		}
		if (CharOffset == other.CharOffset)
			return 0;
		if (CharOffset >= other.CharOffset)
			return 1;
		return -1;
	}


	/// <summary>
	/// Counts the characters from <paramref name="b" /> to <paramref name="a" />.
	/// </summary>
	/// <returns>Negative if a lies before b.</returns>
	public static int CountCharsBetween(TextCursor a, TextCursor b)
	{
		int order = a.Compare(b);
		if (order < 0)
		{
			TextCursor t = a;
			a = b;
			b = t;
		}

		int count = a.CharOffset - b.CharOffset;
		for (int i = b.RunIndex; i < a.RunIndex; i++)
			count += b.GetBody().Runs().GetItem(i).Name().Length;

		if (order < 0)
			count = -count;
		return count;
	}


	/// <summary>
	/// Offsets the pointer by n UTF-16 characters.
	/// </summary>
	public void MoveForward(int n)
	{
		CharOffset += n;
		this.Normalize();
	}


	/// <summary>
	/// Offsets the pointer by -n UTF-16 characters.
	/// </summary>
	public void MoveBackward(int n)
	{
		CharOffset -= n;
		this.Normalize();
	}


	/// <summary>
	/// Offsets the pointer by 1 UTF-16 characters forwards.
	/// </summary>
	public void MoveNext()
	{
		this.MoveForward(1);
	}


	/// <summary>
	/// Offsets the pointer by 1 UTF-16 characters backwards.
	/// </summary>
	public void MovePrevious()
	{
		this.MoveBackward(1);
	}


	/// <summary>
	/// Offsets the pointer forward by one character, returning the new pointer.
	/// </summary>
	public static TextCursor GetNext(TextCursor a)
	{
		return TextCursor.Advance(a, 1);
	}


	/// <summary>
	/// Offsets the pointer backward by one character, returning the new pointer.
	/// </summary>
	public static TextCursor GetPrevious(TextCursor a)
	{
		return TextCursor.Retreat(a, 1);
	}


	public override bool Equals(object a)
	{
		if (!(a is TextCursor))
			return false;
		return this.Compare((TextCursor)a) == 0;
	}


	public override int GetHashCode()
	{
		return paragraph.GetBody().GetHashCode() + (RunIndex << 16) + (RunIndex >> 16) + CharOffset;
	}


	/// <summary>
	/// Returns whether both pointers are the same.
	/// </summary>
	public static bool Equal(TextCursor a, TextCursor b)
	{
		return a.Compare(b) == 0;
	}


	/// <summary>
	/// Returns whether the two pointers are different.
	/// </summary>
	public static bool NotEqual(TextCursor a, TextCursor b)
	{
		return !(a.Compare(b) == 0);
	}


	/// <summary>
	/// Returns whether the left element is less than the right element.
	/// </summary>
	public static bool LessThan(TextCursor a, TextCursor b)
	{
		return a.Compare(b) < 0;
	}


	/// <summary>
	/// Returns whether the left element is greater than the right element.
	/// </summary>
	public static bool GreaterThan(TextCursor a, TextCursor b)
	{
		return a.Compare(b) > 0;
	}


	/// <summary>
	/// Returns whether the left element is less than or equal to the right element.
	/// </summary>
	public static bool LessOrEqual(TextCursor a, TextCursor b)
	{
		return a.Compare(b) <= 0;
	}


	/// <summary>
	/// Returns whether the left element is greater than or equal to the right element.
	/// </summary>
	public static bool GreaterOrEqual(TextCursor a, TextCursor b)
	{
		return a.Compare(b) >= 0;
	}


	/// <summary>
	/// Creates a pointer that "dereferences" the root's first run's beginning.
	/// </summary>
	public static TextCursor AtStart(LayoutParagraph a)
	{
		return new TextCursor(a, 0, 0);
	}


	/// <summary>
	/// Creates a pointer that "dereferences" the root's last run's end.
	/// </summary>
	public static TextCursor AtEnd(LayoutParagraph a)
	{
		Paragraph body = a.GetBody();
		if (body.Runs().Count < 1)
			return TextCursor.AtStart(a);
		return new TextCursor(a, body.Runs().Count - 1, body.Runs().GetItem(body.Runs().Count - 1).Name().Length);
	}


	/// <summary>
	/// Creates a pointer one character before the root's last run's end.
	/// </summary>
	public static TextCursor LastCharacter(LayoutParagraph a)
	{
		return TextCursor.Retreat(TextCursor.AtEnd(a), 1);
	}


	/// <summary>
	/// Creates a pointer one character before the root's first run's beginning.
	/// </summary>
	public static TextCursor BeforeStart(LayoutParagraph a)
	{
		return new TextCursor(a, 0, -1);
	}


	/// <summary>
	/// Gets the end of the paragraph, or this pointer if there is no paragraph body.
	/// </summary>
	public TextCursor GetParagraphEnd()
	{
		if (GetBody() != null)
			return TextCursor.AtEnd(paragraph);
		return this;
	}


	/// <summary>
	/// Gets the end of the current run.
	/// </summary>
	public TextCursor GetRunEnd()
	{
		return new TextCursor(paragraph, RunIndex, GetCurrentRun().Name().Length);
	}


	/// <summary>
	/// Reads the text from <paramref name="start" /> that shares one character category,
	/// advancing <paramref name="start" /> past it.
	/// </summary>
	public static string ReadText(ref TextCursor start, TextCursor end, out CharClass category, bool flag)
	{
		if (TextCursor.Equal(start, end))
		{
			category = CharClass.None;
			return "";
		}

		TextCursor first = start;
		TextCursor segmentEnd = start;
		bool bit = start.HasBitOne();
		category = segmentEnd.GetCharCategory();

		do
		{
			segmentEnd.MoveNext();
		}
		while (segmentEnd.GetCharCategory() == category && TextCursor.LessThan(segmentEnd, end) && segmentEnd.HasBitOne() == bit);

		TextCursor last = TextCursor.Retreat(segmentEnd, 1);
		byte field = last.GetBitFieldHigh();
		if ((field & 1) != 0)
		{
			do
			{
				last.MoveNext();
				field = last.GetBitFieldHigh();
			}
			while ((field & 1) != 0);
			segmentEnd = TextCursor.Advance(last, 1);
		}

		char[] chars = new char[TextCursor.CountCharsBetween(segmentEnd, start)];
		int count = 0;

		if (category == CharClass.Symbol)
		{
			while (TextCursor.LessThan(start, segmentEnd))
			{
				chars[count++] = (char)(start.GetCurrentChar() & 0xFF);
				start.MoveNext();
			}
		}
		else
		{
			while (TextCursor.LessThan(start, segmentEnd))
			{
				chars[count++] = start.GetCurrentChar();
				start.MoveNext();
			}
		}

		return CharClassifier.BuildText(chars, count, first.GetParagraph().CharAttributes, first.GetTextIndex());
	}


	private static void FillRange(int from, int to, CharClass value)
	{
		for (; from <= to; from++)
			CharClassMap[from] = value;
	}


	/// <summary>
	/// <see cref="IComparable.CompareTo" />
	/// </summary>
	int IComparable.CompareTo(object other)
	{
		return 0;
	}


	/// <summary>
	/// Gets whether the pointer is at the very beginning.
	/// </summary>
	public bool IsStart()
	{
		return RunIndex == 0 && CharOffset == 0;
	}


	private LayoutParagraph paragraph;

	/// <summary>
	/// Index of the run within the paragraph.
	/// </summary>
	public int RunIndex;

	/// <summary>
	/// Index of the character within the run.
	/// </summary>
	public int CharOffset;

	/// <summary>
	/// Character class map.
	/// </summary>
	private static CharClass[] CharClassMap;

	/// <summary>
	/// Static constructor.
	/// </summary>
	static TextCursor()
	{
		CharClassMap = new CharClass[65536];
		FillRange(61440, 61695, CharClass.Symbol);
		FillRange(11904, 12031, CharClass.Cjk);
		FillRange(12288, 12351, CharClass.Cjk);
		FillRange(12352, 12447, CharClass.Cjk);
		FillRange(12448, 12543, CharClass.Cjk);
		FillRange(12544, 12591, CharClass.Cjk);
		FillRange(12592, 12687, CharClass.Cjk);
		FillRange(12736, 12783, CharClass.Cjk);
		FillRange(12784, 12799, CharClass.Cjk);
		FillRange(12800, 13055, CharClass.Cjk);
		FillRange(13056, 13311, CharClass.Cjk);
		FillRange(13312, 19903, CharClass.Cjk);
		FillRange(19968, 40959, CharClass.Cjk);
		FillRange(44032, 55215, CharClass.Cjk);
		FillRange(63744, 64255, CharClass.Cjk);
		FillRange(65072, 65103, CharClass.Cjk);
		FillRange(65281, 65535, CharClass.Cjk);
		FillRange(0x0590, 0x05FF, CharClass.ComplexScript);
		FillRange(1536, 1791, CharClass.ComplexScript);
		FillRange(0x0750, 0x077F, CharClass.ComplexScript);
		FillRange(2304, 2431, CharClass.ComplexScript);
		FillRange(2432, 2559, CharClass.ComplexScript);
		FillRange(2560, 2687, CharClass.ComplexScript);
		FillRange(2688, 2815, CharClass.ComplexScript);
		FillRange(2816, 2943, CharClass.ComplexScript);
		FillRange(2944, 3071, CharClass.ComplexScript);
		FillRange(3072, 3199, CharClass.ComplexScript);
		FillRange(3200, 3327, CharClass.ComplexScript);
		FillRange(3328, 3455, CharClass.ComplexScript);
		FillRange(3456, 3583, CharClass.ComplexScript);
		FillRange(3584, 3711, CharClass.ComplexScript);
	}
}
