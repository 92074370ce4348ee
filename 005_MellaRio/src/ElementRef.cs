/*
 * A text run node whose text either lives in its own field or, for a non-root run with an owner,
 * is a slice of the owner's full text taken at a start offset and length. Setting the text
 * refreshes cached edge-character flags and the wrap kind, and for wrap kind const_1 it splits the
 * text into WordSpan ranges. RenderSegments uses those ranges to cut the run into child ElementRef
 * segments, which are cached by text and offset so repeated renders reuse the same nodes.
 * ShiftChildKeys moves those cached offsets when text before them changes, and Release tears the
 * cache down.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal partial class ElementRef : ScopeNode, IStyleHolder, INamedStyle, INamedStyle2
{
	internal bool GetIsDirty()
	{
		return bool_12;
	}

	internal void SetIsDirty(bool value)
	{
		bool_12 = value;
	}

	internal FillStyle3 GetMode()
	{
		return enum357_0;
	}

	internal void SetMode(FillStyle3 value)
	{
		enum357_0 = value;
	}

	internal Paragraph2 GetParentNode()
	{
		return class564_0;
	}

	internal void SetParentNode(Paragraph2 value)
	{
		class564_0 = value;
	}

	public override NodeKind2 __n88b1adce22c23a9d61740f62()
	{
		return NodeKind2.const_16;
	}

	string INamedStyle2.Clear()
	{
		// A non-root run with an owner re-reads its slice from the owner's full text, from
		// GetStartOffset() for int_1 characters, so the cached string_0 follows the owner's
		// current text.
		if (!IsRoot() && __n06a05aeeb81de791de0bf7ec() != null)
		{
			string fullText = __n06a05aeeb81de791de0bf7ec().__n0e509fb2e7aaf5fdf4dddd2f();
			string_0 = fullText.Substring(GetStartOffset(), int_1);
		}
		return string_0;
	}

	void INamedStyle2.SetName(string value)
	{
		// Both caches depend on the text, so they are dropped before it changes.
		// ContainsWhitespace and GetSpaceMarks rebuild them on demand.
		nullable_0 = null;
		list_2 = null;
		if (!IsRoot() && __n06a05aeeb81de791de0bf7ec() != null)
		{
			// A null value, or one equal to what __naefb1295672d3e2dc9f3412f() returns, leaves the
			// owner's text, int_1 and the wrap kind unchanged.
			if (value != null && value != __naefb1295672d3e2dc9f3412f())
			{
				__n06a05aeeb81de791de0bf7ec().ReplaceRunText(this, value);
				int_1 = value.Length;
				enum290_0 = GetWrapKind(value);
			}
		}
		else
		{
			string_0 = value;
			enum290_0 = GetWrapKind(value);
		}
		// The source text is taken from the new value for both root and child runs.
		SetSourceText(value);
		// With null or empty text, the child cache and the edge flags keep their previous values.
		if (!string.IsNullOrEmpty(value))
		{
			dictionary_0.Clear();
			// Each edge flag is true only when smethod_12 (or smethod_13 for bool_10 and bool_11)
			// holds for the first or last character and smethod_14 does not.
			bool_8 = (CharClassifier.smethod_12(value[0]) && !CharClassifier.smethod_14(value[0]));
			bool_9 = (CharClassifier.smethod_12(value[value.Length - 1]) && !CharClassifier.smethod_14(value[value.Length - 1]));
			bool_10 = (CharClassifier.smethod_13(value[0]) && !CharClassifier.smethod_14(value[0]));
			bool_11 = (CharClassifier.smethod_13(value[value.Length - 1]) && !CharClassifier.smethod_14(value[value.Length - 1]));
			list_1 = null;
			if (enum290_0 == WrapMode2.const_1)
			{
				BuildWordSpans(value);
			}
		}
		bool_3 = (imethod_0().bool_1 ? true : false);
	}

	internal string GetCaption()
	{
		return string_3;
	}

	internal void SetCaption(string value)
	{
		string_3 = value;
	}

	internal bool GetIsEnabled()
	{
		return bool_4;
	}

	internal void SetIsEnabled(bool value)
	{
		bool_4 = value;
	}

	public string GetSourceText()
	{
		return string_2;
	}

	public void SetSourceText(string value)
	{
		string_2 = value;
	}

	internal WrapMode2 GetWrapMode()
	{
		return enum290_0;
	}

	internal List<SpaceMark> GetSpaceMarks()
	{
		// An empty list is treated like a missing one, so text without spaces is rescanned on
		// every call.
		if (list_2 == null || list_2.Count <= 0)
		{
			list_2 = FindSpaceMarks();
		}
		return list_2;
	}

	internal bool HasLineBreak()
	{
		return imethod_0().method_45().method_5().method_0(FieldType.Option15);
	}

	internal List<WordSpan> GetWordSpans()
	{
		if (list_0 == null)
		{
			list_0 = new List<WordSpan>();
		}
		return list_0;
	}

	internal bool GetStartsWithStrong()
	{
		return bool_6;
	}

	internal bool GetEndsWithStrong()
	{
		return bool_7;
	}

	internal bool GetStartsWithLetter()
	{
		return bool_8;
	}

	internal bool GetEndsWithLetter()
	{
		return bool_9;
	}

	internal bool GetStartsWithDigit()
	{
		return bool_10;
	}

	internal bool GetEndsWithDigit()
	{
		return bool_11;
	}

	internal bool GetIsMeasured()
	{
		return bool_13;
	}

	internal void SetIsMeasured(bool value)
	{
		bool_13 = value;
	}

	internal bool GetIsArranged()
	{
		return bool_14;
	}

	internal void SetIsArranged(bool value)
	{
		bool_14 = value;
	}

	internal bool GetIsPositioned()
	{
		return bool_15;
	}

	internal void SetIsPositioned(bool value)
	{
		bool_15 = value;
	}

	internal Document GetOwner()
	{
		return class557_0;
	}

	internal void SetOwner(Document value)
	{
		class557_0 = value;
	}

	internal bool GetIsRendered()
	{
		return bool_16;
	}

	internal void SetIsRendered(bool value)
	{
		bool_16 = value;
	}

	public override CharacterFormat GetCharacterFormat()
	{
		return class594_0;
	}

	internal override void SetEntries(CharacterFormat value)
	{
		class594_0 = value;
	}

	internal int GetLength()
	{
		// Root runs measure their own string_0, and other runs use the stored slice length int_1.
		if (!IsRoot())
		{
			return int_1;
		}
		return string_0.Length;
	}

	internal void SetLength(int value)
	{
		int_1 = value;
	}

	internal override int GetPosition()
	{
		return base.GetPosition() + int_1;
	}

	internal int GetStartOffset()
	{
		return GetDepth();
	}

	internal void SetStartOffset(int value)
	{
		SetDepth(value);
	}

	internal bool GetNeedsRefresh()
	{
		return bool_3;
	}

	internal void SetNeedsRefresh(bool value)
	{
		bool_3 = value;
	}

	private bool ContainsWhitespace()
	{
		// Tri-state cache: null means not computed yet. SetName resets it.
		if (nullable_0.HasValue)
		{
			return nullable_0.Value;
		}
		string text = __naefb1295672d3e2dc9f3412f();
		if (!string.IsNullOrEmpty(text))
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (WhitespaceChecker.smethod_1(text[i]))
				{
					nullable_0 = true;
					break;
				}
			}
		}
		else
		{
			// Null or empty text counts as containing whitespace.
			nullable_0 = true;
		}
		if (!nullable_0.HasValue)
		{
			nullable_0 = false;
		}
		return nullable_0.Value;
	}

	public ElementRef(IBindingHost host) : base(host)
	{
		string_0 = string.Empty;
		string_1 = string.Empty;
		string_2 = string.Empty;
		dictionary_0 = new Dictionary<string, ElementRef>();
		string_3 = string.Empty;
		// string_4 holds a single space, and MeasureWidth strips it to test for a run made only of
		// spaces.
		string_4 = ' '.ToString();
		class594_0 = new CharacterFormat(imethod_0());
		class594_0.method_2(this);
	}

	internal float MeasureWidth(bool skipLeading)
	{
		float width = 0f;
		// The non-short-circuit & means the Replace runs even when skipLeading is false. Text such
		// as "   " with skipLeading returns 0 at once.
		if (__naefb1295672d3e2dc9f3412f().Replace(string_4, string.Empty) == string.Empty & skipLeading)
		{
			return width;
		}
		for (int i = 0; i < GetSpaceMarks().Count; i++)
		{
			// With skipLeading, marks whose method_0() is 0 are left out of the sum, and every
			// other mark adds its method_4() width.
			if (!skipLeading || GetSpaceMarks()[i].method_0() != 0)
			{
				width += GetSpaceMarks()[i].method_4();
			}
		}
		return width;
	}

	internal List<SpaceMark> FindSpaceMarks()
	{
		List<SpaceMark> list = new List<SpaceMark>();
		string text = __naefb1295672d3e2dc9f3412f();
		int i = 0;
		int length = text.Length;
		while (i < length)
		{
			// Only U+0020 counts, so tabs and other whitespace get no mark. For "a b c", marks are
			// made at indexes 1 and 3.
			if (text[i] == ' ')
			{
				SpaceMark mark = new SpaceMark();
				mark.method_1(i);
				list.Add(mark);
			}
			i++;
		}
		return list;
	}

	internal ElementRef(IBindingHost host, string text, CharacterFormat format) : this(host)
	{
		class594_0 = format;
		class594_0.method_2(this);
		__n72c580ba8285e30c8388bae0(text);
	}

	internal override void Attach(Paragraph2 paragraph, int index)
	{
		// The length is zeroed before attaching, and the stored string_0 is then applied again
		// through __n72c580ba8285e30c8388bae0 so the run's state is rebuilt against the new
		// paragraph.
		int_1 = 0;
		base.Attach(paragraph, index);
		__n72c580ba8285e30c8388bae0(string_0);
	}

	internal override void Release()
	{
		base.Release();
		string_0 = string.Empty;
		if (list_0 != null)
		{
			list_0.Clear();
			list_0 = null;
		}
		string_2 = string.Empty;
		string_1 = string.Empty;
		if (dictionary_0 != null)
		{
			// Child segments are released before the dictionary is dropped, and the dictionary is
			// left null. AddSegment recreates it on demand.
			foreach (KeyValuePair<string, ElementRef> keyValuePair in dictionary_0)
			{
				if (keyValuePair.Value != null)
				{
					keyValuePair.Value.Release();
				}
			}
			dictionary_0.Clear();
			dictionary_0 = null;
		}
	}

	protected override object CloneNode()
	{
		ElementRef clone = (ElementRef)base.CloneNode();
		// The clone stores the text value that __naefb1295672d3e2dc9f3412f() returns at clone
		// time.
		clone.string_0 = __naefb1295672d3e2dc9f3412f();
		return clone;
	}

	internal override void InitializeLayout(Document2 document, TextVisitor visitor)
	{
		base.InitializeLayout(document, visitor);
	}

	internal WrapMode2 GetWrapKind(string text)
	{
		// Null or empty input gives const_0. Otherwise the result comes from
		// CharClassifier.smethod_9 applied to __naefb1295672d3e2dc9f3412f().
		if (!string.IsNullOrEmpty(text))
		{
			return CharClassifier.smethod_9(__naefb1295672d3e2dc9f3412f());
		}
		return WrapMode2.const_0;
	}

	internal void RefreshWrapKind()
	{
		enum290_0 = GetWrapKind(__naefb1295672d3e2dc9f3412f());
	}

	internal void RebuildWordSpans()
	{
		BuildWordSpans(__naefb1295672d3e2dc9f3412f());
	}

	private void BuildWordSpans(string text)
	{
		// Empty text returns before the old spans are cleared, so any previous spans stay in
		// place.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		if (list_0 != null)
		{
			list_0.Clear();
			list_0 = null;
		}
		list_0 = new List<WordSpan>();
		bool_6 = (CharClassifier.smethod_6(text[0]) == WrapMode2.const_1);
		bool_7 = (CharClassifier.smethod_6(text[text.Length - 1]) == WrapMode2.const_1);
		WordSpan span = new WordSpan();
		bool isWordChar = false;
		bool nextIsWordChar = false;
		int i = 0;
		int length = text.Length;
		while (i < length)
		{
			// Let W mean smethod_10 holds and smethod_14 does not. A span opens at the first W or
			// smethod_11 character and closes where the next character is not W, or at once when
			// the current character satisfies smethod_11. So a smethod_11 character always forms a
			// one-character span.
			isWordChar = (CharClassifier.smethod_10(text[i]) && !CharClassifier.smethod_14(text[i]));
			bool isSingle = CharClassifier.smethod_11(text[i]);
			if (i + 1 >= length)
			{
				nextIsWordChar = false;
			}
			else
			{
				nextIsWordChar = (CharClassifier.smethod_10(text[i + 1]) && !CharClassifier.smethod_14(text[i + 1]));
			}
			// Example: if W held only for letters and smethod_11 for nothing, "ab cd" gives the
			// spans [0,1] and [3,4]. The space neither opens nor closes a span.
			if (!span.GetStartIndex().HasValue && (isWordChar || isSingle))
			{
				span.SetStartIndex(i);
				span.SetAtStart(i == 0);
				span.SetIsDigit(CharClassifier.smethod_12(text[i]) || isSingle);
			}
			if (span.GetStartIndex() != null && (!nextIsWordChar || isSingle))
			{
				span.SetEndIndex(i);
				span.SetAtEnd(i + 1 == length);
				span.SetIsLetter(CharClassifier.smethod_12(text[i]));
			}
			// A span is stored only once both ends are set, and a fresh WordSpan is then started
			// for the next range.
			if (span.GetStartIndex() != null && span.GetEndIndex() != null)
			{
				GetWordSpans().Add(span);
				span = new WordSpan();
			}
			i++;
		}
	}

	protected override void WriteFormatEntry()
	{
		method_5().method_8("character-format", class594_0);
	}

	protected override void WriteAttributes(IXmlValueWriter writer)
	{
		base.WriteAttributes(writer);
		__naefb1295672d3e2dc9f3412f();
		writer.WriteText("text", __naefb1295672d3e2dc9f3412f());
	}

	protected override bool ReadTextAttribute(IXmlValueReader reader)
	{
		if (reader.GetName() == "text")
		{
			if (__n06a05aeeb81de791de0bf7ec() != null)
			{
				// The run is placed at the current end of the owner's full text, so runs read in
				// document order get consecutive offsets.
				SetStartOffset(__n06a05aeeb81de791de0bf7ec().__n0e509fb2e7aaf5fdf4dddd2f().Length);
			}
			__n72c580ba8285e30c8388bae0(reader.ReadText());
			// For an empty text value the underlying reader is advanced one more step.
			if (__naefb1295672d3e2dc9f3412f() == "")
			{
				reader.GetReader().Read();
			}
			bool_3 = true;
			return true;
		}
		return false;
	}

	internal override bool Accept(Visitor visitor)
	{
		return method_14(visitor.vmethod_3(this));
	}

	internal void RenderSegments(ItemCollection4 items)
	{
		// Otherwise, or when no spans exist, the run goes into the collection whole as a single
		// node.
		if (GetWrapMode() == WrapMode2.const_1 && GetWordSpans().Count > 0)
		{
			string fullText = __naefb1295672d3e2dc9f3412f();
			int offset = GetStartOffset();
			// offset is the document-level position passed to each segment, and position is the
			// index inside fullText. Both move together by each piece's length.
			int position = 0;
			int i = 0;
			int count = GetWordSpans().Count;
			while (i < count)
			{
				WordSpan span = GetWordSpans()[i];
				WordSpan nextSpan = null;
				if (i < count - 1)
				{
					nextSpan = GetWordSpans()[i + 1];
				}
				string text;
				// Only a first span that does not start at index 0 produces a leading gap segment.
				// Example "  ab cd!" with spans [2,3] and [5,6] gives "  ", "ab", " ", "cd", "!"
				// at offsets S, S+2, S+4, S+5, S+7, where S is the start offset.
				if (i == 0 && !span.GetAtStart())
				{
					text = fullText.Substring(position, span.GetStartIndex().Value);
					AddSegment(items, text, offset);
					offset += text.Length;
					position += text.Length;
					text = fullText.Substring(position, span.GetEndIndex().Value - span.GetStartIndex().Value + 1);
					AddSegment(items, text, offset);
					offset += text.Length;
					position += text.Length;
					if (nextSpan == null)
					{
						text = fullText.Substring(position);
					}
					else if (nextSpan.GetStartIndex().Value - span.GetEndIndex().Value > 1)
					{
						text = fullText.Substring(position, nextSpan.GetStartIndex().Value - span.GetEndIndex().Value - 1);
					}
					else
					{
						text = string.Empty;
					}
					if (text.Length > 0)
					{
						AddSegment(items, text, offset);
						offset += text.Length;
						position += text.Length;
					}
				}
				else
				{
					// Here position already equals the span's start, because the previous step
					// consumed the gap before it.
					text = fullText.Substring(position, span.GetEndIndex().Value - span.GetStartIndex().Value + 1);
					AddSegment(items, text, offset);
					offset += text.Length;
					position += text.Length;
					// The last span takes the rest of the text, and the gap to the next span is
					// end-to-start minus one. An empty gap or remainder adds nothing.
					if (nextSpan == null)
					{
						text = fullText.Substring(position);
					}
					else if (nextSpan.GetStartIndex().Value - span.GetEndIndex().Value > 1)
					{
						text = fullText.Substring(position, nextSpan.GetStartIndex().Value - span.GetEndIndex().Value - 1);
					}
					else
					{
						text = string.Empty;
					}
					if (text.Length > 0)
					{
						AddSegment(items, text, offset);
						offset += text.Length;
						position += text.Length;
					}
				}
				i++;
			}
			return;
		}
		items.method_4().method_4(this);
	}

	/// <summary>
	/// Builds a child segment much as AddSegment does, but it copies this run's wrap mode instead
	/// of recomputing it, and it does not set a start offset.
	/// </summary>
	private ElementRef CreateSegment(string text)
	{
		ElementRef segment = new ElementRef(imethod_0());
		segment.ResolveEntries().vmethod_14(ResolveEntries());
		segment.method_2(__n53756e8604bd628b32d848d3());
		segment.enum290_0 = GetWrapMode();
		segment.int_1 = text.Length;
		segment.string_2 = text;
		segment.string_0 = text;
		segment.class562_0 = this;
		if (!string.IsNullOrEmpty(text))
		{
			segment.bool_8 = CharClassifier.smethod_12(text[0]);
			segment.bool_9 = CharClassifier.smethod_12(text[text.Length - 1]);
			segment.bool_10 = CharClassifier.smethod_13(text[0]);
			segment.bool_11 = CharClassifier.smethod_13(text[text.Length - 1]);
			segment.bool_6 = (CharClassifier.smethod_6(text[0]) == WrapMode2.const_1);
			segment.bool_7 = (CharClassifier.smethod_6(text[text.Length - 1]) == WrapMode2.const_1);
		}
		return segment;
	}

	private void AddSegment(ItemCollection4 items, string text, int offset)
	{
		// After Constants.string_4 is replaced with Constants.string_27, text that splits on '\r'
		// into several non-empty lines is cut after its first line and each part is handled again
		// recursively. If the replacement left "ab\rcd" unchanged, the parts would be "ab" and
		// "\rcd".
		string[] lines = text.Replace(Constants.string_4, Constants.string_27).Split(new char[]
		{
			'\r'
		}, StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length > 1)
		{
			int index = text.IndexOf(lines[0]);
			string firstPart = text.Substring(0, lines[0].Length + ((index > 0) ? index : 0));
			AddSegment(items, firstPart, offset);
			offset += firstPart.Length;
			text = text.Substring(firstPart.Length);
			AddSegment(items, text, offset);
			return;
		}
		if (dictionary_0 == null)
		{
			dictionary_0 = new Dictionary<string, ElementRef>();
		}
		// Segments are cached by text and document offset, for example "ab_12". Rendering the same
		// text at the same offset reuses the existing node instead of creating a new one.
		string key = text + "_" + offset.ToString();
		ElementRef segment = null;
		if (dictionary_0.ContainsKey(key))
		{
			segment = dictionary_0[key];
		}
		else
		{
			segment = new ElementRef(imethod_0());
			segment.ResolveEntries().vmethod_14(ResolveEntries());
			segment.method_2(__n53756e8604bd628b32d848d3());
			segment.SetStartOffset(offset);
			segment.int_1 = text.Length;
			segment.string_2 = text;
			segment.string_0 = text;
			// The parent link lets the segment be traced back to this run.
			segment.class562_0 = this;
			segment.RefreshWrapKind();
			if (!string.IsNullOrEmpty(text))
			{
				// Unlike SetName, these edge flags do not exclude characters for which smethod_14
				// holds.
				segment.bool_8 = CharClassifier.smethod_12(text[0]);
				segment.bool_9 = CharClassifier.smethod_12(text[text.Length - 1]);
				segment.bool_10 = CharClassifier.smethod_13(text[0]);
				segment.bool_11 = CharClassifier.smethod_13(text[text.Length - 1]);
				segment.bool_6 = (CharClassifier.smethod_6(text[0]) == WrapMode2.const_1);
				segment.bool_7 = (CharClassifier.smethod_6(text[text.Length - 1]) == WrapMode2.const_1);
			}
			dictionary_0.Add(key, segment);
		}
		items.method_4().method_4(segment);
	}

	internal void ShiftChildKeys(int index, int delta)
	{
		if (dictionary_0 != null && dictionary_0.Count > 0)
		{
			Dictionary<string, ElementRef> dictionary = new Dictionary<string, ElementRef>();
			using (Dictionary<string, ElementRef>.Enumerator enumerator = dictionary_0.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, ElementRef> keyValuePair = enumerator.Current;
					string key = keyValuePair.Key;
					ElementRef segment = keyValuePair.Value;
					// Each segment's own offset moves by delta, and its key is rebuilt with the
					// numeric suffix shifted by the same amount.
					segment.SetStartOffset(segment.GetStartOffset() + delta);
					key.Split(new char[]
					{
						'_'
					}, StringSplitOptions.RemoveEmptyEntries);
					// For "ab_12", group 1 captures "ab" and group 2 captures "12". With delta 5
					// the new key is "ab_17".
					Regex regex = new Regex("([^_]*_*)_([^_]*)");
					Match match = regex.Match(key);
					if (match.Success)
					{
						Regex numberRegex = new Regex("^[-\\+]?[\\d]*$");
						string number = match.Groups[2].Value;
						// A blank or empty suffix counts as 0, both for this check and for the
						// value passed to Convert.ToInt32 below.
						number = ((number == " " || string.IsNullOrEmpty(number)) ? "0" : number);
						// An entry whose captured suffix fails the signed-digits pattern is not
						// copied into the new dictionary.
						if (numberRegex.Match(number).Success)
						{
							dictionary.Add(match.Groups[1].Value + "_" + (Convert.ToInt32(number) + delta), segment);
						}
					}
				}
			}
			dictionary_0 = dictionary;
		}
	}

	internal partial class WordSpan
	{
		public int? GetEndIndex()
		{
			return nullable_1;
		}

		public void SetEndIndex(int? value)
		{
			nullable_1 = value;
		}

		public int? GetStartIndex()
		{
			return nullable_0;
		}

		public void SetStartIndex(int? value)
		{
			nullable_0 = value;
		}

		public bool GetAtEnd()
		{
			return bool_0;
		}

		public void SetAtEnd(bool value)
		{
			bool_0 = value;
		}

		public bool GetAtStart()
		{
			return bool_1;
		}

		public void SetAtStart(bool value)
		{
			bool_1 = value;
		}

		public bool GetIsLetter()
		{
			return bool_2;
		}

		public void SetIsLetter(bool value)
		{
			bool_2 = value;
		}

		public bool GetIsDigit()
		{
			return bool_3;
		}

		public void SetIsDigit(bool value)
		{
			bool_3 = value;
		}
	}
}
