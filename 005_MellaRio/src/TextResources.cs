using MellaRio.Core.Spreadsheet.Collections;
internal class TextResources
{
    internal string Caption;
    internal string Header;
    internal string Footer;
    internal string Tooltip;
    internal string Hint;

    internal TextResources(bool initialize)
    {
        if (initialize)
        {
            Caption = RecordTableEnumerator.b("", 9);
            Header = RecordTableEnumerator.b("", 9);
            Footer = RecordTableEnumerator.b("", 9);
            Tooltip = RecordTableEnumerator.b("", 9);
        }
    }
}
