// FormatPart is FormatResult under the name the number-format writers of the ValueDescriptor version give
// it (their kinds are ValueTag, that is ValueKind3): the same text, kind, colour and spacing marks, reached
// here under those writers' names and the other result writers' hashed ones, as they call them.
global using FormatPart = FormatResult;

using System.Drawing;

internal partial class FormatResult
{
	internal static int EncodeItem(bool fill, int position, char c) { return EncodeSpacing(fill, position, c); }
	internal static int rnf(bool fill, int position, char c) { return EncodeSpacing(fill, position, c); }
	internal static int adat(bool fill, int position, char c) { return EncodeSpacing(fill, position, c); }

	internal ValueKind3 Tag() { return GetKind(); }
	internal ValueKind3 GetTag() { return GetKind(); }
	internal ValueKind3 ᜉ() { return GetKind(); }

	internal void Add(ValueKind3 kind, string text) { SetValue(kind, text); }
	internal void ᜀ(ValueKind3 kind, string text) { SetValue(kind, text); }
	internal void ᜀ(string text) { SetText(text); }
	internal void rnf(string text) { SetText(text); }

	internal char[] ᜈ() { return GetChars(); }
	internal char[] adaw() { return GetChars(); }
	internal string Text() { return GetText(); }
	internal string ToText() { return GetText(); }
	internal string rnj() { return GetText(); }
	internal string adax() { return GetText(); }

	internal void Add(Color color) { SetColor(color); }
	internal void rnf(Color color) { SetColor(color); }
	internal void adat(Color color) { SetColor(color); }

	internal void SetOffsets(int[] codes) { SetSpacingCodes(codes); }
	internal void ᜀ(int[] codes) { SetSpacingCodes(codes); }
	internal void rnf(int[] codes) { SetSpacingCodes(codes); }
	internal void adat(int[] codes) { SetSpacingCodes(codes); }
	internal void SetItemPosition(int index, int position) { SetSpacingPosition(index, position); }
	internal void SetOffset(int index, int position) { SetSpacingPosition(index, position); }
	internal void ᜀ(int index, int position) { SetSpacingPosition(index, position); }
	internal void rnf(int index, int position) { SetSpacingPosition(index, position); }
	internal void adat(int index, int position) { SetSpacingPosition(index, position); }
	internal int Count() { return GetIndexCount(); }
	internal int ᜃ() { return GetIndexCount(); }
	internal int OffsetAt(int index) { return GetIndex(index); }
	internal int ᜂ(int index) { return GetIndex(index); }
}
