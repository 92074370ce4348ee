/*
 * Reads and writes a text style's mode plus header, body and caption text on an ElementNode.
 * ReadStyles and WriteStyles visit the same entries in the same order, hand one entry to the
 * StyleCodec, and finish by calling the base class.
 */
using Spire.Presentation.Collections;

internal class TextStyleSerializer : ElementBase2 {
    internal BinaryKind Mode;
    internal override void ReadStyles(ElementNode node) {
        int key = 2;
        string mode = node.dcg(TextLineFormatCollection.b("\x47%\x53\x44\x4C\x0E", key), "", TextLineFormatCollection.b("\x45,\x54\x52\x42\x07\x5E\x3E\x45", key));
        // Only an exact match with this one value gives BinaryKind.Default; any other value read
        // maps to Alternate.
        this.Mode = mode == TextLineFormatCollection.b("\x47%\x53\x44\x4C\x0E3,\x46\x46\x3A\x62", key) ? BinaryKind.Default : BinaryKind.Alternate;
        this.HeaderText = node.dcg(TextLineFormatCollection.b("\x42%\x47\x43\x4C\x0E", key), "", "");
        this.BodyText = node.dcg(TextLineFormatCollection.b("\x51\"\x4C\x41\x50\x58!\x40\x4B\x45", key), "", "");
        this.CaptionText = node.dcg(TextLineFormatCollection.b("\x41'\x43\x4B\x40\x63<\x44\x4C", key), "", "");
        // The codec reads its own part of the node under its own entry name.
        this.Codec.pwq(node, TextLineFormatCollection.b("\x41'\x43\x4B\x40\x63", key));
        // The base class reads only after this class's own fields are set.
        base.ReadStyles(node);
    }
    internal override void WriteStyles(ElementNode node) {
        int key = 3;
        string modeValue = this.Mode == BinaryKind.Default ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key);
        node.dcg(TextLineFormatCollection.b("\x47%\x53\x44\x4C\x0E", key), "", modeValue, TextLineFormatCollection.b("", key));
        node.dcg(TextLineFormatCollection.b("\x42%\x47\x43\x4C\x0E", key), "", this.HeaderText, "");
        node.dcg(TextLineFormatCollection.b("\x51\"\x4C\x41\x50\x58!\x40\x4B\x45", key), "", this.BodyText, "");
        node.dcg(TextLineFormatCollection.b("\x41'\x43\x4B\x40\x63<\x44\x4C", key), "", this.CaptionText, "");
        this.Codec.pwr(node, TextLineFormatCollection.b("\x41'\x43\x4B\x40\x63", key));
        base.WriteStyles(node);
    }
    /// <summary>
    /// These fields start non-null, so WriteStyles has a value to write even before ReadStyles
    /// runs.
    /// </summary>
    internal string HeaderText = "";
    internal string BodyText = "";
    internal string CaptionText = "";
    /// <summary>
    /// The codec is created along with the object, so both methods can call it directly.
    /// </summary>
    internal StyleCodec Codec = new StyleCodec();
}
