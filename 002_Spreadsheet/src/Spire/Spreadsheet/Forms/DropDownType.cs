/*
 * Two combo-box styles, DropDown and DropDownList, used by IComboBoxControl.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum DropDownType
    {
        DropDown,
        DropDownList
    }
}
