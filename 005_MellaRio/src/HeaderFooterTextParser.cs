/// <summary>
/// Copies plain characters into the shared text until an ampersand, carriage return or line feed.
/// It then flushes and leaves that character at the front of the string for the next pass.
/// </summary>
internal class HeaderFooterTextParser : HeaderFooterTokenParser {
	public HeaderFooterTextParser(HeaderFooterState state) {
		this.state = state;
	}
	public override ParseResult ParseText(ref string text) {
		for (int k = 0; k < text.Length; ++k) {
			char c = text[k];
			if (c == '&') {
				state.FlushText();
				state.CurrentParser = state.TextParser;
				text = text.Substring(k);
				return ParseResult.Success;
			}
			if (c == '\r') {
				state.FlushText();
				state.CurrentParser = state.TextParser;
				text = text.Substring(k);
				return ParseResult.Success;
			}
			if (c == '\n') {
				state.FlushText();
				state.CurrentParser = state.TextParser;
				text = text.Substring(k);
				return ParseResult.Success;
			}
			state.Text += text[k];
			if (c == '-' || c == ' ') {
				// Width is measured only after a hyphen or space, so lines wrap there. The flushed
				// piece keeps that separator, and the remainder gets a fixed table string
				// prepended.
				if (TextMeasurer.MeasureString(state.Text, state.Font, state.StringFormat).Width > state.MaxWidth) {
					state.FlushText();
					state.CurrentParser = state.TextParser;
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + text.Substring(k + 1);
					return ParseResult.Success;
				}
			}
		}
		state.FlushText();
		text = "";
		return ParseResult.Success;
	}
}
