namespace Spire.Spreadsheet.Forms
{
    /// <summary>
    /// The hidden-string holder: the code calls its string-decoder method b. The strings stay
    /// hidden: b decodes nothing and returns its argument unchanged.
    /// </summary>
    internal static partial class HeaderClickEventHandler
    {
        internal static string b(string value, int key)
        {
            return value;
        }

        internal static string DecodeString(string value, int key)
        {
            return value;
        }

        internal static string DecryptString(string value, int key)
        {
            return value;
        }

        internal static string Decode(string value, int key)
        {
            return value;
        }

        internal static string GetString(string value, int key)
        {
            return value;
        }
    }

    /// <summary>
    /// Handles a click on a row or column header; index is the clicked row or column. (The
    /// control's header events; the name HeaderClickEventHandler is held by the string holder above.)
    /// </summary>
    public delegate void HeaderClickHandler(object sender, int index);
}
