/*
 * Adds to PrintOptions five OptionValue settings and two boolean flags, with no logic of their
 * own.
 */
using MellaRio.Core.Spreadsheet;

internal partial class PrintOptions
{
    internal OptionValue Header;
    internal OptionValue Footer;
    internal OptionValue Margins;
    internal OptionValue Scaling;
    internal OptionValue Layout;
    internal bool IsLandscape;
    internal bool IsCentered;
}
