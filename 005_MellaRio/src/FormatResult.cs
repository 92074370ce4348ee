using System.Drawing;

/// <summary>
/// The number-format engine's result (the version whose formatters take a FormatContext2 and name the kinds
/// ValueKind3): the formatted text as characters, the kind of value it became, the colour a section such as
/// [Red] gives it, and the spacing marks of the format (<c>*x</c> repeats x to fill the cell, <c>_x</c> leaves
/// the width of x), each encoded by <see cref="EncodeSpacing"/> with its position in the text.
/// </summary>
internal partial class FormatResult
{
	private ValueKind3 kind = ValueKind3.Pending;

	private char[] chars;

	private Color color = Color.Empty;

	private int[] spacingCodes;

	private int[] spacingPositions;

	/// <summary>A spacing mark as one number: the character in the low 16 bits, bit 16 set for a fill
	/// (<c>*</c>) and clear for a skip (<c>_</c>), and its offset in the section's text above.</summary>
	internal static int EncodeSpacing(bool fill, int position, char c)
	{
		return (position << 17) | (fill ? 0x10000 : 0) | c;
	}

	internal void Reset()
	{
		kind = ValueKind3.Pending;
		chars = null;
		color = Color.Empty;
		spacingCodes = null;
		spacingPositions = null;
	}

	internal ValueKind3 GetKind()
	{
		return kind;
	}

	internal void SetValue(ValueKind3 kind, char[] text)
	{
		this.kind = kind;
		chars = text;
	}

	internal void SetValue(ValueKind3 kind, string text)
	{
		SetValue(kind, text == null ? null : text.ToCharArray());
	}

	/// <summary>Replaces the text with the one shown for a value the section can't write (a negative date).</summary>
	internal void SetValue(string text)
	{
		SetValue(ValueKind3.Text, text);
	}

	internal void SetText(string text)
	{
		SetValue(ValueKind3.Text, text);
	}

	internal void Assign(ValueKind3 kind, string text)
	{
		SetValue(kind, text);
	}

	internal void Assign(string text)
	{
		SetValue(ValueKind3.Text, text);
	}

	internal void Assign(int[] codes)
	{
		SetSpacingCodes(codes);
	}

	internal char[] GetChars()
	{
		return chars;
	}

	internal string GetText()
	{
		return chars == null ? string.Empty : new string(chars);
	}

	internal Color GetColor()
	{
		return color;
	}

	internal void SetColor(Color color)
	{
		this.color = color;
	}

	internal void SetSpacingCodes(int[] codes)
	{
		spacingCodes = codes;
		spacingPositions = codes == null ? null : new int[codes.Length];
	}

	internal void SetSpacingPosition(int index, int position)
	{
		spacingPositions[index] = position;
	}

	// The same spacing marks under the names the other formatters of this version call: the codes as
	// "indexes"/"indices", a mark's position as an "index".
	internal void SetIndexes(int[] codes)
	{
		SetSpacingCodes(codes);
	}

	internal void SetIndices(int[] codes)
	{
		SetSpacingCodes(codes);
	}

	internal int[] GetIndices()
	{
		return spacingCodes;
	}

	internal int[] GetIndexArray()
	{
		return spacingCodes;
	}

	internal int GetIndexCount()
	{
		return spacingCodes == null ? 0 : spacingCodes.Length;
	}

	internal int GetIndex(int index)
	{
		return spacingPositions[index];
	}

	internal void SetIndex(int index, int position)
	{
		spacingPositions[index] = position;
	}

	/// <summary>The text shown for a value that can't be written (the context's error or overflow text).</summary>
	internal void SetError(string text)
	{
		SetValue(ValueKind3.Text, text);
	}

	internal void SetResult(string text)
	{
		SetValue(ValueKind3.Text, text);
	}
}
