/// <summary>
/// A named custom property of a worksheet.
/// </summary>
internal class CustomPropertyEntry : Spire.Spreadsheet.Forms.IWorksheetCustomProperty
{
    private string name;
    /// <summary>
    /// Stored as an object; the interface setter stores a string, while SetValue accepts any
    /// object.
    /// </summary>
    private object value;

    string Spire.Spreadsheet.Forms.IWorksheetCustomProperty.Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    string Spire.Spreadsheet.Forms.IWorksheetCustomProperty.Value
    {
        get
        {
            // Each read converts whatever object was stored into its string form.
            return this.value.ToString();
        }
        set
        {
            this.value = value;
        }
    }

    /// <summary>
    /// These internal setters work without a cast to the interface, because its properties are
    /// implemented explicitly.
    /// </summary>
    internal void SetName(string value) { name = value; }
    internal void SetValue(object value) { this.value = value; }
}
