/*
 * Converts between the keyword strings found in XML markup and the enums PatternKind, LineStyle3,
 * AlignKind and ColorScheme, and supplies helpers for image file names and for EMU, point and
 * pixel conversions. Each parser matches its input exactly and case-sensitively, and each parser
 * and name lookup throws FormulaException with InvalidArgument when the input matches none of its
 * cases. Some parsers fold several keywords into one value, so parsing then naming does not always
 * give back the input. The methods are static and share no state.
 */
using System;
using System.Xml;

internal partial class CodeTranslator {

    /// <summary>
    /// Matches the six keywords exactly; a null or differently cased string reaches the throw just
    /// as an unknown keyword does.
    /// </summary>
    internal static PatternKind ParseTableKind(string text) {
        switch (text) {
            case "circle":
                return PatternKind.Circle;

            case "doubleAngle":
                return PatternKind.DoubleAngle;

            case "right":
                return PatternKind.Right;

            case "none":
                return PatternKind.None;

            case "rectangle":
                return PatternKind.Rectangle;

            case "singleAngle":
                return PatternKind.SingleAngle;
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown compass type");
    }

    /// <summary>
    /// Accepts eight styles; None and Custom reach the throw. For Emboss, Engrave and TopRight it
    /// returns one representative keyword, the first one ParseElementKind lists for that value.
    /// </summary>
    internal static string GetElementName(LineStyle3 style) {
        switch (style) {
        case LineStyle3.Single:
            return "single";
        case LineStyle3.Drop:
            return "drop";
        case LineStyle3.DropPerspective:
            return "drop-perspective";
        case LineStyle3.Emboss:
            return "emboss-outer";
        case LineStyle3.Engrave:
            return "engrave-outer";
        case LineStyle3.Outline:
            return "shadow-ring-double";
        case LineStyle3.Double:
            return "double";
        case LineStyle3.TopRight:
            return "top-right";
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown shadow");
    }

    /// <summary>
    /// Several keywords collapse into one value, so the mapping loses information: "emboss-inner"
    /// parses to Emboss, which GetElementName turns back into "emboss-outer", and each off-*
    /// variant comes back as "top-right".
    /// </summary>
    internal static LineStyle3 ParseElementKind(string text) {
        switch (text) {
            case "single":
                return LineStyle3.Single;

            case "drop":
                return LineStyle3.Drop;

            case "drop-perspective":
                return LineStyle3.DropPerspective;

            case "emboss-outer":
            case "emboss-inner":
                return LineStyle3.Emboss;

            case "engrave-outer":
            case "engrave-inner":
                return LineStyle3.Engrave;

            case "shadow-ring-double":
                return LineStyle3.Outline;

            case "double":
                return LineStyle3.Double;

            case "top-right":
            case "off-top-right":
            case "off-bottom-right":
            case "off-bottom-left":
            case "off-top-left":
                return LineStyle3.TopRight;
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown shadow");
    }

    /// <summary>
    /// This is the inverse of ParseBorderStyle over the same five values; any other style, such as
    /// Drop, throws.
    /// </summary>
    internal static string GetElementKeyword(LineStyle3 style) {
        switch (style) {
            case LineStyle3.None:
                return "none";

            case LineStyle3.Single:
                return "single";

            case LineStyle3.DropPerspective:
                return "drop-perspective";

            case LineStyle3.Outline:
                return "shadow-ring-double";

            case LineStyle3.Custom:
                return "custom";
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown shadow");
    }

    internal static LineStyle3 ParseBorderStyle(string text) {
        switch (text) {
            case "custom":
                return LineStyle3.Custom;

            case "single":
                return LineStyle3.Single;

            case "none":
                return LineStyle3.None;

            case "shadow-ring-double":
                return LineStyle3.Outline;

            case "drop-perspective":
                return LineStyle3.DropPerspective;
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown shadow");
    }

    /// <summary>
    /// Reads the dx attribute of the reader's current element and converts it with AngleToInt; an
    /// absent attribute yields 0 rather than an error.
    /// </summary>
    internal static int ReadIntAttribute(XmlTextReader reader) {
        String l_attr = reader.GetAttribute("dx");
        if (l_attr != null)
            return AngleToInt(l_attr);
        else
            return 0;
    }

    /// <summary>
    /// Unlike the other parsers, these keywords start with a capital letter, and matching is
    /// case-sensitive, so "external" throws.
    /// </summary>
    internal static AlignKind ParseToggleState(string text) {
        switch (text) {
            case "External":
                return AlignKind.External;
            case "Internal":
                return AlignKind.Internal;
            case "Default":
                return AlignKind.Default;
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown TargetMode value");
    }

    /// <summary>
    /// Paired with GetColorSchemeName; both switches list the same eleven keywords, so a round trip
    /// returns the input string unchanged.
    /// </summary>
    internal static ColorScheme ParseColorScheme(string text) {
        switch (text) {
            case "tick":
                return ColorScheme.Tick;
            case "arrow":
                return ColorScheme.Arrow;
            case "tickBlank":
                return ColorScheme.TickBlank;
            case "dot":
                return ColorScheme.Dot;
            case "plus":
                return ColorScheme.Plus;
            case "star":
                return ColorScheme.Star;
            case "x":
                return ColorScheme.X;
            case "button":
                return ColorScheme.Button;
            case "comment":
                return ColorScheme.Comment;
            case "hQuote":
                return ColorScheme.HQuote;
            case "vQuote":
                return ColorScheme.VQuote;
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown SymbolType4 value");
    }

    internal static string GetColorSchemeName(ColorScheme scheme) {
        switch (scheme) {
            case ColorScheme.Tick:
                return "tick";
            case ColorScheme.Arrow:
                return "arrow";
            case ColorScheme.TickBlank:
                return "tickBlank";
            case ColorScheme.Dot:
                return "dot";
            case ColorScheme.Plus:
                return "plus";
            case ColorScheme.Star:
                return "star";
            case ColorScheme.X:
                return "x";
            case ColorScheme.Button:
                return "button";
            case ColorScheme.Comment:
                return "comment";
            case ColorScheme.HQuote:
                return "hQuote";
            case ColorScheme.VQuote:
                return "vQuote";
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, "Unknown SymbolType4 value");
    }

    /// <summary>
    /// Builds an image file name from a base name, an index and the image format.
    /// </summary>
    /// <param name="basename">Base name of the image.</param>
    /// <param name="index">Image index</param>
    /// <param name="imgFormat">Image format</param>
    /// <returns>Image file name</returns>
    internal static string BuildImageFileName(string basename, int index, System.Drawing.Imaging.ImageFormat imgFormat)
    {
        // string.Concat turns a null extension from GetImageFormatName into an empty string, so an
        // unlisted format leaves only the escaped name followed by the index.
        return string.Concat(EscapeXmlChars(basename), index, GetImageFormatName(imgFormat));
    }

    /// <summary>
    /// Replaces characters that are not wanted in a name with "_".
    /// </summary>
    /// <param name="str">string to be influenced,</param>
    /// <returns>The replaced string.</returns>
    internal static string EscapeXmlChars(string str)
    {
        // Each Replace returns a new string, so the chain makes eight passes; for example "a b-c"
        // becomes "a_b_c". A null str throws NullReferenceException at the first call.
        return str.Replace(" ", "_").Replace("-", "_").Replace("~", "_").Replace("$", "_").
            Replace("^", "_").Replace("*", "_").Replace("&", "_").Replace("?", "_");
    }

    /// <summary>
    /// Gets the conventional image extension.
    /// </summary>
    /// <param name="imgFormat">Image format.</param>
    /// <returns>System.String.</returns>
    internal static string GetImageFormatName(System.Drawing.Imaging.ImageFormat imgFormat)
    {
        // ImageFormat.Equals compares the format Guid, so any ImageFormat built from the same Guid
        // as Jpeg also matches here.
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
            return "jpg";
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
            return "png";
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
            return "emf";
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
            return "wmf";
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
            return "bmp";
        if (imgFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
            return "gif";

        // Formats not listed, such as Tiff or Icon, give null, which callers must handle.
        return null;
    }

    /// <summary>
    /// convert EMU to pixels at the given resolution
    /// </summary>
    /// <param name="emu">Value in EMU</param>
    /// <param name="dpi">Resolution in dots per inch</param>
    /// <returns>the value in pixels</returns>
    internal static int EmuToPixels(int emu, int dpi)
    {
        // 12700 EMU make one point and 72 points one inch, so 914400 EMU at 96 dpi is 72 pt, then
        // 1 inch, then 96 px. Adding 0.5 before the truncating cast rounds half up for
        // non-negative values.
        return (int)(emu / 12700d / 72d * dpi + 0.5);
    }

    /// <summary>
    /// convert EMU to points
    /// </summary>
    /// <param name="emu">Value in EMU</param>
    /// <returns>the value in points</returns>
    internal static double EmuToPoints(int emu)
    {
        // The result is not rounded, so 25400 EMU gives exactly 2.0 and 6350 gives 0.5.
        return emu / 12700d;
    }

    /// <summary>
    /// convert pixels to EMU at the given resolution
    /// </summary>
    /// <param name="pixels">Value in pixels</param>
    /// <param name="dpi">Resolution in dots per inch</param>
    /// <returns>the value in EMU</returns>
    internal static int PixelsToEmu(int pixels, int dpi)
    {
        // Reverses EmuToPixels: 96 px at 96 dpi is 72 pt, then 914400 EMU. Because EmuToPixels
        // rounds to whole pixels, converting there and back does not always recover the EMU value
        // passed in.
        return (int)(pixels * 72d / dpi * 12700d + 0.5);
    }
}
