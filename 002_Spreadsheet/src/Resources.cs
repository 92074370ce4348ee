using System.Collections.Generic;

/// <summary>
/// The control's message texts, looked up by name. The first commit ships no message resources,
/// so a message reads as its own name (for example "Msg_ErrorAngleSet").
/// </summary>
internal static class ResourceServer
{
    internal static string GetString(string name)
    {
        return name;
    }
}

/// <summary>
/// The built-in number formats by index, as the spreadsheet file format numbers them; the
/// indexes it leaves unassigned hold null.
/// </summary>
internal static class StringTable
{
    internal static readonly List<string> Values = Build();

    private static List<string> Build()
    {
        string[] values = new string[50];
        // General shows a value as it is: its format text is empty.
        values[0] = "";
        values[1] = "0";
        values[2] = "0.00";
        values[3] = "#,##0";
        values[4] = "#,##0.00";
        values[5] = "$#,##0_);($#,##0)";
        values[6] = "$#,##0_);[Red]($#,##0)";
        values[7] = "$#,##0.00_);($#,##0.00)";
        values[8] = "$#,##0.00_);[Red]($#,##0.00)";
        values[9] = "0%";
        values[10] = "0.00%";
        values[11] = "0.00E+00";
        values[12] = "# ?/?";
        values[13] = "# ??/??";
        values[14] = "m/d/yyyy";
        values[15] = "d-mmm-yy";
        values[16] = "d-mmm";
        values[17] = "mmm-yy";
        values[18] = "h:mm AM/PM";
        values[19] = "h:mm:ss AM/PM";
        values[20] = "h:mm";
        values[21] = "h:mm:ss";
        values[22] = "m/d/yyyy h:mm";
        values[37] = "#,##0 ;(#,##0)";
        values[38] = "#,##0 ;[Red](#,##0)";
        values[39] = "#,##0.00;(#,##0.00)";
        values[40] = "#,##0.00;[Red](#,##0.00)";
        values[45] = "mm:ss";
        values[46] = "[h]:mm:ss";
        values[47] = "mmss.0";
        values[48] = "##0.0E+0";
        values[49] = "@";
        return new List<string>(values);
    }
}

/// <summary>
/// The texts new sheets are named from.
/// </summary>
internal enum EnumOperateRange
{
    SheetAdd,
    Interprising
}

internal static class XCommonUICP
{
    /// <summary>
    /// A new sheet is named "Sheet" and a number, whichever way it was added.
    /// </summary>
    internal static string GetText(EnumOperateRange kind)
    {
        return "Sheet";
    }
}
