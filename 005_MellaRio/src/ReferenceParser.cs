internal partial class ReferenceParser : TextFilter {
    public ReferenceParser(ParseContext context) {
        this.kvf = context;
    }
    public override ParseResult ParseReference(ref string text) {
        // Drops the first character and returns the shorter string to the caller through ref, so
        // text must hold at least one character.
        text = text.Substring(1);
        if (this.kvf.ahwy.Length == 0) {
            this.kvf.ahwy = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        }
        this.kvf.ahxo();
        this.kvf.ahxm();
        // If only one character was present, ahwy is set to the value from RecordTableEnumerator.b
        // again and ahxo runs a second time.
        if (text.Length < 1) {
            this.kvf.ahwy = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            this.kvf.ahxo();
        }
        this.kvf.ahwx = this.kvf.ahwr;
        return ParseResult.Success;
    }
}
