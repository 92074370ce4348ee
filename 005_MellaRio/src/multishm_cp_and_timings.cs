/*
 * Expands one header or footer code token whose second character picks what to insert, such as the
 * sheet name, date, time, file name, directory or a page number. The expanded text is appended to
 * the shared context's text, and the context's current state is switched. ConsumeToken strips the
 * two code characters from the token it gets by reference, while picture and unrecognised codes
 * leave the token whole for the picture or format state. Page codes go to ConsumePageNumber, which
 * also reads an optional signed offset.
 */
using System;
using System.Globalization;
using System.IO;

partial class HeaderFooterTokenParser : HeaderFooterTokenBase {
	public HeaderFooterTokenParser(HeaderFooterContext context) { Context = context; }

	public override ParseResult ConsumeToken(ref string token) {
		// Tokens shorter than two characters have no code character to dispatch on.
		if (token.Length < 2) {
			return ParseResult.Failed;
		}
		char code = token[1];
		switch (code) {
		case ' ':
			Context.CurrentState = Context.TextState;
			break;
		case '&':
			Context.Text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 15);
			Context.CurrentState = Context.TextState;
			break;
		case 'A':
			Context.Text += Context.Sheet.GetName();
			Context.CurrentState = Context.TextState;
			break;
		case 'D':
			DateTime date = DateTime.Now;
			Context.Text += Context.Sheet.GetWorkbook().GetFormats().GetFormatter().Format(14, date).GetText();
			Context.CurrentState = Context.TextState;
			break;
		case 'F':
			try {
				Context.Text += Path.GetFileName(Context.Sheet.GetWorkbook().GetFullFileName());
			} catch {
			}
			Context.CurrentState = Context.TextState;
			break;
		case 'G':
			Context.CurrentState = Context.PictureState;
			return ParseResult.Success;
		case 'N':
		case 'P':
			return ConsumePageNumber(ref token, code);
		case 'T':
			DateTime time = DateTime.Now;
			Context.Text += time.ToShortTimeString();
			Context.CurrentState = Context.TextState;
			break;
		case 'Z':
			try {
				Context.Text += Path.GetDirectoryName(Context.Sheet.GetWorkbook().GetFullFileName());
			} catch {
			}
			Context.CurrentState = Context.TextState;
			break;
		default:
			Context.CurrentState = Context.FormatState;
			return ParseResult.Success;
		}
		// Only the cases that break reach here; the G, N, P and default cases return earlier with
		// their own token handling.
		token = token.Substring(2);
		return ParseResult.Success;
	}

	ParseResult ConsumePageNumber(ref string token, char code) {
		int offset = 0;
		int value = 0;
		int end = 2;
		if (code == 'N') {
			value = Context.PageCount;
		}
		if (code == 'P') {
			value = Context.PageNumber;
		}
		// A doubled sign, as in "&P++", writes the number followed by one sign character and
		// consumes both signs.
		if (token.Length > 3 && (token[end] == '+' || token[end] == '-') && token[end + 1] == token[end]) {
			Context.Text += value + offset;
			Context.Text += token[end];
			Context.CurrentState = Context.TextState;
			token = token.Substring(end + 2);
			return ParseResult.Success;
		}
		// Example: "&P+2x" on page 3 scans digits to end 4, parses "+2" and writes 5, leaving "x"
		// as the token.
		if (token.Length > 2 && (token[end] == '+' || token[end] == '-')) {
			end++;
			while (end < token.Length && char.IsDigit(token[end])) {
				end++;
			}
			// A value of end above 3 means at least one digit follows the sign; a lone sign is
			// consumed but adds nothing.
			if (end > 3) {
				offset = int.Parse(token.Substring(2, end - 2), NumberStyles.Integer);
			}
		}
		Context.Text += value + offset;
		Context.CurrentState = Context.TextState;
		token = token.Substring(end);
		return ParseResult.Success;
	}
}

class PageSetupDefaults : PageSetupBase2 {
	public PageSetupDefaults() { Measure = PageMeasure.Default; }
	internal PageSetupDefaults(PageSetupBase2 source) { Measure = PageMeasure.Default; CopyFrom(source); }
}
