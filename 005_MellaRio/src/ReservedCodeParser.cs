/// <summary>
/// Drops the two-character reserved code, lets the state handle it, then hands control back to the
/// text parser.
/// </summary>
internal class ReservedCodeParser : HeaderFooterTokenParser {
	public ReservedCodeParser(HeaderFooterState state) {
		this.state = state;
	}
	public override ParseResult ParseReservedCode(ref string code) {
		code = code.Substring(2);
		state.HandleReservedCode();
		state.CurrentParser = state.TextParser;
		return ParseResult.Success;
	}
}
