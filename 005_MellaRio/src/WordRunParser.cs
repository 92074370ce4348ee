/*
 * Turns a run element from the reader's payload into spliced ElementRef pieces that share one
 * CharacterFormat. ParseRunContent reads revision attributes into the format, walks the children,
 * then flushes any leftover text. Each text-producing child appends to the payload's text buffer,
 * and FlushText turns that buffer into one ElementRef. Special characters go through AddSymbol,
 * which flushes first so the output order follows the source. Nested "r" and "br" elements are
 * routed back through TryParseBreakOrRun.
 */
using System;
internal class WordRunParser
{
	private WordRunParser()
	{
	}

	internal static void ParseRun(ReaderBase reader)
	{
		WordRunParser.ParseRunContent(reader, null);
	}

	internal static void ParseRunContent(ReaderBase reader, CharacterFormat format)
	{
		// A null format means a top-level run, so a fresh format owned by the reader's owner is
		// used.
		if (format == null)
		{
			format = new CharacterFormat(reader.GetOwner());
		}
		PartReaderBase partReader = reader.GetPayload();
		while (partReader.MoveToNextAttribute())
		{
			string text = partReader.GetLocalName();
			if (text != null)
			{
				if (!(text == "rsidDel"))
				{
					if (!(text == "rsidR"))
					{
						if (text == "rsidRPr")
						{
							int num = ColorHexFormatter.ParseHex(partReader.GetValue());
							// Parsed values equal to int.MinValue are not stored.
							if (num != -2147483648)
							{
								format.SetProperty(30, num);
							}
						}
					}
					else
					{
						int num2 = ColorHexFormatter.ParseHex(partReader.GetValue());
						// An rsidR equal to the payload's default rsid is not stored either.
						if (num2 != -2147483648 && num2 != partReader.GetDefaultRsid())
						{
							format.SetProperty(40, num2);
						}
					}
				}
			}
		}
		WordRunParser.ParseRunChildren(reader, format);
		WordRunParser.FlushText(reader, format);
	}

	private static void ParseRunChildren(ReaderBase reader, CharacterFormat format)
	{
		PartReaderBase partReader = reader.GetPayload();
		partReader.MoveToElement();
		string elementName = partReader.GetLocalName();
		// Loops over the children of the element the attribute pass stood on, so MoveToElement
		// must come first.
		while (partReader.ReadChild(elementName))
		{
			string text = partReader.GetLocalName();
			switch (text)
			{
			case "noBreakHyphen":
				partReader.GetTextBuffer().Append(Constants.NonBreakingHyphen);
				WordRunParser.FlushText(reader, format);
				break;
			case "softHyphen":
				partReader.GetTextBuffer().Append(Constants.SoftHyphen);
				WordRunParser.FlushText(reader, format);
				break;
			case "delText":
			case "t":
				WordRunParser.ParseTextElement(reader, format);
				WordRunParser.FlushText(reader, format);
				break;
			case "rPr":
				// rPr changes the shared format in place, so it applies to text flushed after it.
				RunPropertiesParser.Parse(reader, format);
				break;
			case "oMath":
				FormulaReader.ReadFormula(reader);
				break;
			case "continuationSeparator":
				WordRunParser.AddSymbol(reader, format, '\u0004');
				WordRunParser.FlushText(reader, format);
				break;
			case "separator":
				WordRunParser.AddSymbol(reader, format, '\u0003');
				WordRunParser.FlushText(reader, format);
				break;
			case "annotationRef":
				break;
			case "tab":
				partReader.GetTextBuffer().Append(Constants.Tab);
				WordRunParser.FlushText(reader, format);
				break;
			default:
				// Unrecognised elements other than br and nested r are skipped whole.
				if (!WordRunParser.TryParseBreakOrRun(reader, format))
				{
					partReader.Skip();
				}
				break;
			}
		}
	}

	internal static void FlushText(ReaderBase reader, CharacterFormat format)
	{
		PartReaderBase partReader = reader.GetPayload();
		if (partReader.GetTextBuffer().Length <= 0)
		{
			return;
		}
		ElementRef value = null;
		string text = partReader.GetTextBuffer().ToString();
		// Text that TextHelper.HasContent rejects stays in the buffer and is joined to whatever is
		// flushed next.
		if (TextHelper.HasContent(text))
		{
			value = new ElementRef(reader.GetOwner(), text, format);
			reader.Splice(value);
			partReader.GetTextBuffer().Length = 0;
		}
	}

	internal static void ParseTextElement(ReaderBase reader, CharacterFormat format)
	{
		PartReaderBase partReader = reader.GetPayload();
		string text = partReader.GetLocalName();
		// Whitespace is kept as is when the reader flag is set, when the element has
		// space="preserve", or when the element is delText rather than t.
		bool flag = reader.IsFlagSet() || partReader.GetAttribute("space", "") == "preserve" || text != "t";
		ReadMode readMode = reader.GetExtra() != ReadMode.Default ? reader.GetExtra() : ReadMode.Text;
		while (partReader.ReadContent(text, readMode))
		{
			string value = partReader.GetLocalName();
			// An empty local name marks a text node.
			if (value == "")
			{
				string text2 = partReader.GetValue();
				// CrLf is replaced before Lf so that a Windows line ending becomes one break, not
				// two.
				text2 = text2.Replace(Constants.CrLf, Constants.NormalizedBreak);
				text2.TrimStart(new char[]
				{
					'\n'
				});
				text2 = text2.Replace(Constants.Lf, Constants.NormalizedBreak);
				// Without preservation, non-blank text loses leading and trailing spaces and tabs,
				// and its inner tabs become spaces; for example, "  a\tb " becomes "a b".
				if (!(text2.Trim() == string.Empty) && !flag)
				{
					text2 = text2.Trim(WordRunParser.TrimChars);
					text2 = text2.Replace('\t', ' ');
				}
				// A lone en space, U+2002, becomes its own symbol element.
				if (WordRunParser.IsEnSpace(text2))
				{
					WordRunParser.AddSymbol(reader, format, text2[0]);
				}
				else if (!WordRunParser.IsBlankParagraphMark(text2))
				{
					// Text that begins with a carriage return and is otherwise blank is dropped
					// instead of appended.
					partReader.GetTextBuffer().Append(text2);
				}
			}
			else if (!(value == "noBreakHyphen"))
			{
				if (!(value == "br"))
				{
					// Nested runs are parsed with the same format; the return value is not used
					// here.
					WordRunParser.TryParseBreakOrRun(reader, format);
				}
				else
				{
					partReader.GetTextBuffer().Append(Constants.LineBreak);
				}
			}
			else
			{
				partReader.GetTextBuffer().Append(Constants.NonBreakingHyphen);
			}
		}
	}

	private static bool IsEnSpace(string text)
	{
		return text.Length == 1 && text[0] == '\u2002';
	}

	private static bool IsBlankParagraphMark(string text)
	{
		return text.Length > 0 && text[0] == '\r' && TextHelper.IsBlank(text);
	}

	internal static bool TryParseBreakOrRun(ReaderBase reader, CharacterFormat format)
	{
		// Returns true for br without reading it, and for r after parsing it as a nested run with
		// the same format; any other name returns false so the caller can skip it.
		bool result = true;
		PartReaderBase partReader = reader.GetPayload();
		string text = partReader.GetLocalName();
		if (!(text == "br"))
		{
			if (text != "r")
			{
				result = false;
			}
			else
			{
				WordRunParser.ParseRunContent(reader, format);
			}
		}
		return result;
	}

	private static void AddSymbol(ReaderBase reader, CharacterFormat format, char symbol)
	{
		// Pending text is flushed first so the symbol lands after it.
		WordRunParser.FlushText(reader, format);
		reader.Splice(new ElementRef(reader.GetOwner(), symbol.ToString() ?? "", format));
	}

	private static readonly char[] TrimChars = new char[]
	{
		' ',
		'\t'
	};
}
