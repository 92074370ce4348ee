/*
 * Plain value enumerations for built-in table styles, text direction, text rotation and the Excel
 * version, with an explicit integer on every member except the single Excel version entry.
 */
namespace MellaRio
{
    /// <summary>
    /// Numbers run upward while the style suffix runs downward within each group: Medium n is 29 -
    /// n, Light n is 50 - n and Dark n is 61 - n. So TableStyleMedium9 is 20 and TableStyleLight1
    /// is 49, with None at 0 and Custom at 61 after the last dark style.
    /// </summary>
    public enum TableBuiltInStyles
    {
        None = 0,
        TableStyleMedium28 = 1,
        TableStyleMedium27 = 2,
        TableStyleMedium26 = 3,
        TableStyleMedium25 = 4,
        TableStyleMedium24 = 5,
        TableStyleMedium23 = 6,
        TableStyleMedium22 = 7,
        TableStyleMedium21 = 8,
        TableStyleMedium20 = 9,
        TableStyleMedium19 = 10,
        TableStyleMedium18 = 11,
        TableStyleMedium17 = 12,
        TableStyleMedium16 = 13,
        TableStyleMedium15 = 14,
        TableStyleMedium14 = 15,
        TableStyleMedium13 = 16,
        TableStyleMedium12 = 17,
        TableStyleMedium11 = 18,
        TableStyleMedium10 = 19,
        TableStyleMedium9 = 20,
        TableStyleMedium8 = 21,
        TableStyleMedium7 = 22,
        TableStyleMedium6 = 23,
        TableStyleMedium5 = 24,
        TableStyleMedium4 = 25,
        TableStyleMedium3 = 26,
        TableStyleMedium2 = 27,
        TableStyleMedium1 = 28,
        TableStyleLight21 = 29,
        TableStyleLight20 = 30,
        TableStyleLight19 = 31,
        TableStyleLight18 = 32,
        TableStyleLight17 = 33,
        TableStyleLight16 = 34,
        TableStyleLight15 = 35,
        TableStyleLight14 = 36,
        TableStyleLight13 = 37,
        TableStyleLight12 = 38,
        TableStyleLight11 = 39,
        TableStyleLight10 = 40,
        TableStyleLight9 = 41,
        TableStyleLight8 = 42,
        TableStyleLight7 = 43,
        TableStyleLight6 = 44,
        TableStyleLight5 = 45,
        TableStyleLight4 = 46,
        TableStyleLight3 = 47,
        TableStyleLight2 = 48,
        TableStyleLight1 = 49,
        TableStyleDark11 = 50,
        TableStyleDark10 = 51,
        TableStyleDark9 = 52,
        TableStyleDark8 = 53,
        TableStyleDark7 = 54,
        TableStyleDark6 = 55,
        TableStyleDark5 = 56,
        TableStyleDark4 = 57,
        TableStyleDark3 = 58,
        TableStyleDark2 = 59,
        TableStyleDark1 = 60,
        Custom = 61,
    }

    /// <summary>
    /// Shares member names with TextVerticalValue but not their numbers, because that enum puts
    /// Vertical at 1. Casting between the two turns RotateAllText90 (1 here) into Vertical, so
    /// convert by name.
    /// </summary>
    public enum TextDirection
    {
        Horizontal = 0,
        RotateAllText90 = 1,
        RotateAllText270 = 2,
        StackedLeftToRight = 3,
        StackedRightToLeft = 4,
    }

    /// <summary>
    /// Specifies Excel versions.
    /// </summary>
    public enum XmlOpenType
    {
        /// <summary>
        /// MSExcel version.
        /// </summary>
        MSExcel
    }

    /// <summary>
    /// Four rotation values numbered 0 to 3, separate from the direction enums in this file.
    /// </summary>
    public enum TextRotationType
    {
        LeftToRight = 0,
        TopToBottom = 1,
        CounterClockwise = 2,
        Clockwise = 3
    }

    public enum TextVerticalValue
    {
        Horizontal = 0,
        Vertical = 1,
        RotateAllText90 = 2,
        RotateAllText270 = 3,
        StackedLeftToRight = 4,
        StackedRightToLeft = 5,
    }
}
