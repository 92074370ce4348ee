/*
 * Handles one header/footer token by dropping its lead character, updating the shared
 * HeaderFooterState, and returning aut5.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class TokenReader : HeaderFooterTokenParser
{
    public TokenReader(HeaderFooterState state)
    {
        this.kmk = state;
    }

    public override ParseResult ConsumeToken(ref string text)
    {
        // Text must hold at least one character; Substring(1) throws on an empty string.
        text = text.Substring(1);
        if(kmk.agvh.Length == 0)
        {
            kmk.agvh = RecordTableEnumerator.b(@"", 5);
        }
        kmk.agvx();
        kmk.agvv();
        if(text.Length < 1)
        {
            kmk.agvh = RecordTableEnumerator.b(@"", 5);
            kmk.agvx();
        }
        kmk.agvg = kmk.agva;
        return ParseResult.aut5;
    }
}
