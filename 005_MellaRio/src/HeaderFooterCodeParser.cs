/*
 * Expands one header/footer code at the front of the string, where the second character picks the
 * field, and appends the value to the shared state text. After each code it sets
 * state.CurrentParser so the calling loop knows which parser runs next. Most codes consume two
 * characters, while picture and unknown codes leave the string untouched for the parser they hand
 * over to.
 */
using System;
using System.Globalization;
using System.IO;

internal class HeaderFooterCodeParser : HeaderFooterTokenParser {
	public HeaderFooterCodeParser(HeaderFooterState state) {
		this.state = state;
	}
	public override ParseResult ParseCode(ref string code) {
		// Without a second character there is no selector, so this fails before changing state.
		if (code.Length < 2)
		{
			return ParseResult.Failed;
		}
		char c = code[1];
		switch (c)
		{
		case ' ':
			state.CurrentParser = state.TextParser;
			break;
		case '&':
			state.Text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
			state.CurrentParser = state.TextParser;
			break;
		case 'P':
		case 'N':
			{
				int offset = 0;
				int page = 0;
				int index = 2;
				if (code[1] == 'N')
				{
					page = state.PageCount;
				}
				if (code[1] == 'P')
				{
					page = state.PageNumber;
				}
				if (code.Length > 2)
				{
					// Example: "&P+3x" with PageNumber 5 scans digits up to index 4, parses offset
					// 3, appends 8 and leaves "x". A doubled sign instead appends the page, then
					// one sign character, and consumes four characters.
					if ((code[index] == '+' && code[index + 1] == '+') || (code[index] == '-' && code[index + 1] == '-'))
					{
						state.Text += page + offset;
						state.Text += code[index];
						state.CurrentParser = state.TextParser;
						code = code.Substring(index + 2);
						return ParseResult.Success;
					}
					if (code[index] == '+' || code[index] == '-')
					{
						index++;
						while (index < code.Length && char.IsDigit(code[index]))
						{
							index++;
						}
						// Only true when at least one digit follows the sign; otherwise offset
						// stays 0 but the sign is still consumed.
						if (index > 3)
						{
							offset = int.Parse(code.Substring(3, index - 3), NumberStyles.Integer);
							if (code[2] == '-')
							{
								offset = -offset;
							}
						}
					}
				}
				state.Text += page + offset;
				state.CurrentParser = state.TextParser;
				code = code.Substring(index);
				return ParseResult.Success;
			}
		case 'T':
			{
				DateTime now = DateTime.Now;
				state.Text += now.ToShortTimeString();
				state.CurrentParser = state.TextParser;
				break;
			}
		case 'F':
			// A failure while getting the file name is swallowed, so nothing is appended and
			// parsing continues.
			try
			{
				state.Text += Path.GetFileName(state.Worksheet.GetWorkbook().GetFullFileName());
			}
			catch
			{
			}
			state.CurrentParser = state.TextParser;
			break;
		case 'G':
			// Returns before the Substring below so the picture parser sees the code intact.
			state.CurrentParser = state.PictureParser;
			return ParseResult.Success;
		case 'A':
			state.Text += state.Worksheet.GetName();
			state.CurrentParser = state.TextParser;
			break;
		case 'D':
			{
				DateTime now = DateTime.Now;
				state.Text += state.Worksheet.GetWorkbook().GetInnerWorkbook().GetNumberFormats()
					.FormatValue(14, now)
					.GetText();
				state.CurrentParser = state.TextParser;
				break;
			}
		case 'Z':
			try
			{
				state.Text += Path.GetDirectoryName(state.Worksheet.GetWorkbook().GetFullFileName());
			}
			catch
			{
			}
			state.CurrentParser = state.TextParser;
			break;
		default:
			state.CurrentParser = state.FormatCodeParser;
			return ParseResult.Success;
		}
		code = code.Substring(2);
		return ParseResult.Success;
	}
}
