using System.Drawing;

/// <summary>
/// A number-format section's result (the version whose writers take a ValueDescriptor and name the kinds
/// <see cref="ValueTag"/>): the formatted text as characters, what it holds, the colour a section such as
/// [Red] gives it, and the spacing marks of the format (<c>*x</c> repeats x to fill the cell, <c>_x</c>
/// leaves the width of x), each encoded by <see cref="EncodeItem"/>, with its position in the text.
/// The same members stand under the names the other writers of this result call (hashed ones as called).
/// </summary>
internal class FormatPart
{
	private ValueTag tag = ValueTag.Formatted;

	private char[] chars;

	private Color color = Color.Empty;

	private int[] itemCodes;

	private int[] itemPositions;

	/// <summary>A spacing mark as one number: the character in the low 16 bits, bit 16 set for a fill
	/// (<c>*</c>) and clear for a skip (<c>_</c>), and its offset in the section's text above.</summary>
	internal static int EncodeItem(bool fill, int position, char c)
	{
		return (position << 17) | (fill ? 0x10000 : 0) | c;
	}

	internal static int rnf(bool fill, int position, char c)
	{
		return EncodeItem(fill, position, c);
	}

	internal static int adat(bool fill, int position, char c)
	{
		return EncodeItem(fill, position, c);
	}

	/// <summary>Clears the result for the next value: nothing written, no colour, no marks.</summary>
	internal void Reset()
	{
		tag = ValueTag.Formatted;
		chars = null;
		color = Color.Empty;
		itemCodes = null;
		itemPositions = null;
	}

	internal ValueTag Tag()
	{
		return tag;
	}

	internal ValueTag GetTag()
	{
		return tag;
	}

	internal ValueTag ᜉ()
	{
		return tag;
	}

	internal void SetValue(ValueTag tag, char[] text)
	{
		this.tag = tag;
		chars = text;
	}

	internal void SetValue(ValueTag tag, string text)
	{
		SetValue(tag, text == null ? null : text.ToCharArray());
	}

	internal void Add(ValueTag tag, string text)
	{
		SetValue(tag, text);
	}

	internal void ᜀ(ValueTag tag, string text)
	{
		SetValue(tag, text);
	}

	/// <summary>Replaces the text with the one shown for a value the section can't write (the
	/// descriptor's overflow text).</summary>
	internal void SetText(string text)
	{
		SetValue(ValueTag.Text, text);
	}

	internal void ᜀ(string text)
	{
		SetText(text);
	}

	internal void rnf(string text)
	{
		SetText(text);
	}

	internal char[] ᜈ()
	{
		return chars;
	}

	internal char[] adaw()
	{
		return chars;
	}

	internal string Text()
	{
		return chars == null ? string.Empty : new string(chars);
	}

	internal string GetText()
	{
		return Text();
	}

	internal string ToText()
	{
		return Text();
	}

	internal string rnj()
	{
		return Text();
	}

	internal string adax()
	{
		return Text();
	}

	internal Color GetColor()
	{
		return color;
	}

	internal void SetColor(Color color)
	{
		this.color = color;
	}

	internal void Add(Color color)
	{
		SetColor(color);
	}

	internal void rnf(Color color)
	{
		SetColor(color);
	}

	internal void adat(Color color)
	{
		SetColor(color);
	}

	/// <summary>Takes the section's spacing marks; their positions in this text are set one by one.</summary>
	internal void SetOffsets(int[] codes)
	{
		itemCodes = codes;
		itemPositions = codes == null ? null : new int[codes.Length];
	}

	internal void ᜀ(int[] codes)
	{
		SetOffsets(codes);
	}

	internal void rnf(int[] codes)
	{
		SetOffsets(codes);
	}

	internal void adat(int[] codes)
	{
		SetOffsets(codes);
	}

	internal void SetIndexes(int[] codes)
	{
		SetOffsets(codes);
	}

	internal void SetItemPosition(int index, int position)
	{
		itemPositions[index] = position;
	}

	internal void SetOffset(int index, int position)
	{
		SetItemPosition(index, position);
	}

	internal void ᜀ(int index, int position)
	{
		SetItemPosition(index, position);
	}

	internal void rnf(int index, int position)
	{
		SetItemPosition(index, position);
	}

	internal void adat(int index, int position)
	{
		SetItemPosition(index, position);
	}

	internal int Count()
	{
		return itemCodes == null ? 0 : itemCodes.Length;
	}

	internal int ᜃ()
	{
		return Count();
	}

	/// <summary>The position in this text of the spacing mark at <paramref name="index"/>.</summary>
	internal int OffsetAt(int index)
	{
		return itemPositions[index];
	}

	internal int ᜂ(int index)
	{
		return OffsetAt(index);
	}
}
