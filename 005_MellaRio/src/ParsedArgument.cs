/*
 * Holds six section objects, one field for each kind, and has no behavior of its own.
 */
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;

internal class ParsedArgument
{
    internal FontFormat FontSection;

    internal FontRecord3 FontRecordSection;

    internal CellBorders IndexSection;

    internal StringRecord2 StringSection;

    internal ItemState2 MetaSection;

    internal AlignmentInfo AlignmentSection;
}
